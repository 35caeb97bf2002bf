using UnityEngine;

public class VisionCone : MonoBehaviour {
    /// <summary>
    /// The VisonCone class tells us whats happening when we stumble across things
    /// </summary>
    /// 

    public bool isPolice = false; // Is this the police car?
    public bool isCrim = false; // Is thos the crim car?
    public int carCount = 0; // Amout of cars currently in area.
     
// Use this for initialization
	void Start () {	
	}
	
	void Update()
    {
        // Keeps the rigidbody awake so trigger events still fire while the car stands still.
        rigidbody.WakeUp();
    }

    void OnTriggerEnter(Collider other) // WHenever something hits this gameobject
    {
        if (isPolice) { // If the obj. is a cop...
            // The cone must be a child of an object that has a PoliceCar.
            PoliceCar policeScript = (PoliceCar)transform.parent.GetComponent(typeof(PoliceCar)); // Get the cars script
            if (other.tag == "Criminal")
            {
                policeScript.CaptureCriminal(other.gameObject);
            }
            // Hitting a tagged Car makes the police car explode with it.
            if (other.tag == "Car") // If it's a car...
            {
                policeScript.Explode(other.gameObject);
            }
        }
    }
}
