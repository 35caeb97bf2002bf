using UnityEngine;

/// <summary>
/// Turns left clicks on intersections into a blocked or unblocked state, plays a click sound and
/// logs the change to the UI.
/// </summary>
public class InputManager : MonoBehaviour {

    // Private variables
    private UI ui;
    private AudioSource click; 
	private Object[] clickSounds;
	private SoundManager soundMngr;

    // Serialized variables
    public float clickVolume = 0.75f;

    // Use this for initialization
    void Start()
    {
		// If there is no audioSource
        if (click == null)
		{
			// Only adds a source when none is cached; the later GetComponent call then picks up
			// this one or an existing one.
			click = gameObject.AddComponent<AudioSource>();
		}
           
        // Get a reference to the ui system
        ui = GameObject.Find("_UI").GetComponent<UI>();

		// Loads and stores the button sounds from the resources folder
		clickSounds = Resources.LoadAll("Sound/Clicks");

		//Sets the audio source from a component
		click = gameObject.GetComponent<AudioSource>();

		//Sets the volume
		click.volume = clickVolume;

		// Finds the sound manager component to manage the sound
		soundMngr = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
    }

    // Update is called once per frame
    void Update() {

        // Manage input each frame
        ManageInput();
       
    }

    /// <summary>
    /// Function to manage all the input (currently only mouse clicks)
    /// </summary>
    void ManageInput() {

        // Used to ignore the cars layer during ray casting (I couldn't find a better way to do it)
        int carLayerMask = 1 << 8;

        // If the left mouse button is clicked
        if (Input.GetMouseButtonDown(0))
        {
            // Used to hold the information about hit objects
            RaycastHit hit;

            // The ray being drawn from the camera
            Ray sight = Camera.main.ScreenPointToRay(Input.mousePosition);

            // If the ray hits anything
            if (Physics.Raycast(sight, out hit, Mathf.Infinity, carLayerMask))
            {
                // If the ray hits an intersection and that intersection is not an exit point
                if (hit.collider.tag == "Intersection" && hit.collider.gameObject.GetComponent<Intersection>().mIsExitPoint == false)
                {
                    // Block traffic of that intersection
                    hit.collider.gameObject.GetComponent<Intersection>().BlockTraffic();

					// Play a random button click sound
					soundMngr.PlayRandomClipFromFileOneShot(clickSounds, click);

                    // Create an empty UI event to be used
                    UIEvent newEvent;

                    // Read after BlockTraffic has toggled the state, so Block here means the click
                    // just blocked it and any other direction means it was unblocked.
                    if (hit.collider.gameObject.GetComponent<Intersection>().mTrafficDirection == TrafficDirection.Block)
                    {
                        // Give the event a type
                        newEvent.type = UIEventType.BlockedIntersection;
                    }
                    else {
                        // Give the event a type
                        newEvent.type = UIEventType.RemoveBlockedIntersection;
                    }

                    // Give the event a location
                    newEvent.location = hit.collider.gameObject.transform.position;

                    // Log it in the UI so that messages are updated
                    ui.LogEvent(newEvent);
                }                                
            }                                            
        }       
    }
}
