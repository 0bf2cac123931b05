using UnityEngine;
using System;
using System.Threading;

[AddComponentMenu("Wwise/AkTerminator")]		///< MonoBehaviour to manage proper order of termination of Wwise
#if UNITY_WSA && UNITY_EDITOR
[UnityEditor.InitializeOnLoad]
#endif
public class AkTerminator : MonoBehaviour
{
	static AkTerminator ms_Instance = null;

	void Awake()
	{
		if( ms_Instance != null )
		{
			if( ms_Instance != this )
				DestroyImmediate( this );
		}
		else
		{
			DontDestroyOnLoad( this );
			ms_Instance = this;
		}
	}

	void OnApplicationQuit()
	{
		Terminate();
	}

	void OnDestroy()
	{
		if (ms_Instance == this)
			ms_Instance = null;
	}

	private void Terminate()
	{
		if( ms_Instance == null 
			|| ms_Instance != this 
			|| !AkSoundEngine.IsInitialized() )
		{
			return;
		}

		AkSoundEngine.StopAll();

		// Make sure we're not hanging on to some unmanaged resources (such as Unity audio clips impl)
		// before terminating the sound engine.
		AkSoundEngine.RenderAudio();

		// Process all callbacks before destroying the emitter
		const uint maximumIterations = 50;
		for( uint i = 0; i < maximumIterations; ++i )
		{
			AkCallbackManager.PostCallbacks();
			using( var handle = new ManualResetEvent( false ) )
			{
				handle.WaitOne( TimeSpan.FromMilliseconds( 1 ) );
			}
		}

		AkSoundEngine.Term();
		ms_Instance = null;
		AkCallbackManager.Term();
		AkBankManager.Reset();
	}
}
