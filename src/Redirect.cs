using UnityEngine;

/// <summary>
/// Loads the main level as soon as this object wakes.
/// </summary>
public class Redirect : MonoBehaviour {

	void Awake() {
		// Initialise the level from the start
		Application.LoadLevel("MegaCity");
	}
}
