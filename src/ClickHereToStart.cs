using UnityEngine;

/// <summary>
/// Loads the game scene when the player clicks the object carrying this script.
/// </summary>
public class ClickHereToStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// check if user started to play
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity)) {
				// The match is by object name, so another collider with the same name also starts
				// the game.
				if(hit.collider.name == gameObject.name) {
			 		Application.LoadLevel("MegaCity");
			 	}
			}
		}
	}
}
