using UnityEngine;

/// <summary>
/// Reloads the game scene when its object is clicked on the game-over screen.
/// </summary>
public class GameOverRestart : MonoBehaviour {
	
	public Camera cam;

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
				 		Application.LoadLevel("MegaCity");
				 	}
				}
			}
		}
	}
}
