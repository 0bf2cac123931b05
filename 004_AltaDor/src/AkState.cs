using UnityEngine;

[AddComponentMenu("Wwise/AkState")]
#if UNITY_WSA && UNITY_EDITOR
[UnityEditor.InitializeOnLoad]
#endif
public class AkState : AkUnityEventHandler
{
	public int groupID;					///< State Group ID 
	public int valueID;					///< State Value ID 

	// Event handler that listen for Unity events.
	public override void HandleEvent(GameObject in_gameObject)
	{
		AkSoundEngine.SetState((uint)groupID, (uint)valueID);
	}
}
