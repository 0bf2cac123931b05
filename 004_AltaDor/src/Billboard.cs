using UnityEngine;

/// <summary>
/// Billboard behaviour, attach it to a object (normally a quad) with a sprite
/// and it will always face the camera.
/// </summary>
public class Billboard : MonoBehaviour
{
	public enum Type
	{
		None, AllAxes, XZ
	}
	public Camera mainCamera;
	public Type		type = Type.AllAxes;

	void Start ()
	{
		if (mainCamera == null)
			mainCamera = Camera.main;
	}

	void Update ()
	{
		if(type != Type.None) {
			Vector3 direction = transform.position - mainCamera.transform.position; 
			if(type == Type.XZ) {
				direction.y = 0.0f;
			}
			transform.rotation = Quaternion.LookRotation(direction.normalized);
		}
	}
}
