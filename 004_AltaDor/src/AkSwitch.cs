using UnityEngine;

[AddComponentMenu("Wwise/AkSwitch")]
#if UNITY_WSA && UNITY_EDITOR
[UnityEditor.InitializeOnLoad]
#endif
public class AkSwitch : AkUnityEventHandler
{
	public int groupID;					///< Switch Group ID 
	public int valueID;					///< Switch Value ID 

	// Event handler that listen for Unity events.
	public override void HandleEvent(GameObject in_gameObject)
	{
		AkSoundEngine.SetSwitch((uint)groupID, (uint)valueID,
			(useOtherObject == true && in_gameObject != null) ?
				in_gameObject : gameObject );
	}
}
