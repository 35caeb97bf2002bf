/*
 * Moves the attached camera each frame: the scroll wheel zooms it along its own forward axis, then
 * the mouse near a screen edge or the Horizontal and Vertical axes pan it over world x and z, and
 * last its height is held between the depth limits.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
		
	public float mScrollSpeed = 1f;
	public float mZoomSpeed = 10f;
	public float mMaxHeight = 5f;
	public float mMaxWidth = 20f;
	public float mMinHeight = -20f;
	public float mMinWidth = -20f;
	public float mMinDepth = -230f;
	public float mMaxDepth = -170f;

	void Start () {
	}

	void Update () {
		// Kept so that a zoom or pan that pushes the height out of range can have its z change
		// undone.
		Vector3 oldCamPos = transform.position;

		if ( Input.GetAxis("Mouse ScrollWheel") !=0f ) {
			transform.Translate(0f,0f, mZoomSpeed * Input.GetAxis("Mouse ScrollWheel"));
		}

		Vector3 newCamPos = transform.position;
		
		// The edge band is 1% of the screen width, or of its height at the top and bottom, e.g. 10
		// pixels on a 1000-pixel-wide screen.
		if ( Input.mousePosition.x <= 0 + Screen.width * 0.01f || Input.GetAxis("Horizontal") < 0)
	 	{
	 		// Bounds are checked before the step, so the camera can pass a limit by one step; at 1
	 		// unit per second and 0.02 s frames, that is up to 0.02 past mMinWidth.
	 		if ( newCamPos.x > mMinWidth )
				newCamPos.x -= mScrollSpeed * Time.deltaTime;
	 	}
	 	else if ( Input.mousePosition.x >= Screen.width - Screen.width * 0.01f || Input.GetAxis("Horizontal") > 0)
	 	{
	 		if ( newCamPos.x < mMaxWidth )
				newCamPos.x += mScrollSpeed * Time.deltaTime;
	 	}
	 	
	 	if ( Input.mousePosition.y <= 0 + Screen.height * 0.01f || Input.GetAxis("Vertical") < 0)
	 	{
	 		if ( newCamPos.z > mMinHeight )
				newCamPos.z -= mScrollSpeed * Time.deltaTime;
	 	}
	 	else if ( Input.mousePosition.y >= Screen.height - Screen.height * 0.01f || Input.GetAxis("Vertical") > 0)
	 	{
	 		if ( newCamPos.z < mMaxHeight )
				newCamPos.z += mScrollSpeed * Time.deltaTime;
	 	}

	 	// Outside the height band, y is pinned to the limit and this frame's z change from both
	 	// zoom and pan is dropped.
	 	if ( newCamPos.y < mMinDepth ) {
	 		newCamPos.y = mMinDepth;
	 		newCamPos.z = oldCamPos.z;
	 	} else if ( newCamPos.y > mMaxDepth ) {
	 		newCamPos.y = mMaxDepth;
	 		newCamPos.z = oldCamPos.z;
	 	}

	 	transform.position = newCamPos;
	}
}
