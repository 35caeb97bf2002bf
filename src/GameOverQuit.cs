using UnityEngine;

/// <summary>
/// Quits when its object is clicked while the game-over camera is on.
/// </summary>
public class GameOverQuit : MonoBehaviour {
	
	public Camera cam;

	void Start () {}
	
	// Update is called once per frame
	void Update () {
		// ensure that touchobject will only be activated once gameover screen is displayed
		if( cam.enabled ) {
			// check if user started a game again
			if (Input.GetMouseButtonDown(0)) {
				RaycastHit hit;
				Ray ray = cam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
					if(hit.collider.name == gameObject.name) {
				 		Application.Quit();
				 		print("Quit gamed");
				 	}
				}
			}
		}
	}
}
