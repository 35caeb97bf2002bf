using UnityEngine;

/// <summary>
/// Has no behaviour yet.
/// </summary>
public class s_roadEditor : MonoBehaviour {

    public s_roadEditor()
    {
       

    }

	// Use this for initialization
	void Start () {
       

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
