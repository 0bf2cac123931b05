/*
 * Every frame after other updates, projects two marker transforms through a source camera into
 * screen space, turns them into a normalized viewport rect, and sets this camera's rect and
 * orthographic size from it. Start must run first, to cache this camera and fall back to the main
 * camera. This camera is switched off while the top-left marker is inactive.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make the camera resize itself to always match
/// the area marked by the top left and bottom right transforms.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy )
			{
				Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so the bottom-right marker gives the lower edge and the
				// height is top minus bottom; for example, y 600 and 200 on an 800-high screen
				// give y 0.25 and height 0.5.
				Rect rect = new Rect(
					topLeftPos.x / Screen.width,
					bottomRightPos.y / Screen.height,
					(bottomRightPos.x - topLeftPos.x) / Screen.width,
					(topLeftPos.y - bottomRightPos.y) / Screen.height);

				float val = fullSize * rect.height;

				if (rect != mCam.rect)	mCam.rect = rect;
				if (mCam.orthographicSize != val) mCam.orthographicSize = val;	
				mCam.enabled = true;
			}else{
				mCam.enabled = false;
			}
		}
	}
}
