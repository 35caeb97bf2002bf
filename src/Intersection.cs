using UnityEngine;

/// <summary>
/// Holds the light cycle of one crossing; while blocked the timer is frozen and the direction stays
/// Block until the next toggle.
/// </summary>
public class Intersection : MonoBehaviour {

	public float mMinTimeBeforeTrafficLightsChange = 2.0f;				// The minmum time before traffic lights change
	public float mMaxTimeBeforeTrafficLightsChange = 6.0f;				// THe maximum time before traffic lights chang

	/// <summary>
	/// Overwritten in Start with a random interval, so this starting value only matters before
	/// Start runs.
	/// </summary>
	private float mTrafficLightTimer = 75f;								// The counter for the traffic lights

    public Road[] mConnection;											// The road connections
    public TrafficDirection mTrafficDirection;							// The direction of the traffic at the moment

	public bool mIsExitPoint;											// Checks if it is an exit points

    public Material mHorizontalMaterial;
    public Material mVerticalMaterial;
    public Material mBlockedMaterial;

    public Color mHorizontalColor;
    public Color mVerticalColor;
    public Color mBlockedColor;

    private Vector3 mPosition;
    private bool isBlocked = false;
    private float blockTimer;
	public float blockDuration = 8f;
    private float trafficLightInterval;

    private Light mTrafficLight;
    private TrafficDirection lastDirection;

    /// <summary>
    /// Highlights the connected roads in the editor
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;

        // A null entry in mConnection throws here and stops the rest of the roads from being
        // highlighted.
        foreach (Road road in mConnection)
        {
            road.mRoadCurve.color = Color.magenta;
        }
    }
    
	/// <summary>
	/// Use this for initialization 
	/// </summary>
	void Start() {

        // Without a Light none of the light methods can run; a freshly added Light also gets fixed
        // colours instead of the inspector ones.
        if (mTrafficLight == null)
        {
            if (GetComponent<Light>() == null)
            {
                mTrafficLight = gameObject.AddComponent<Light>();                
                mBlockedColor = Color.red;
                mHorizontalColor = Color.green;
                mVerticalColor = Color.blue;
            }
            else {
                mTrafficLight = GetComponent<Light>();
            }
        }

		// Hides the intersection traffic light from view (remove this line if you want to see the traffic lights!)
		gameObject.renderer.GetComponent<MeshFilter>().renderer.enabled = false;

        mPosition = transform.position;				// Sets a position

		// Picks a valid time between the serialized fields
		trafficLightInterval = UnityEngine.Random.Range(mMinTimeBeforeTrafficLightsChange, mMaxTimeBeforeTrafficLightsChange);
		// Each crossing gets its own random interval between the min and max, for example 2 to 6
		// seconds, so the lights do not switch in step.
		mTrafficLightTimer = trafficLightInterval; 	// Starts the timer 

		// Decides if the lights start blue or green
		int rand = UnityEngine.Random.Range(0, 2);

		// If the random value is 0
		if(rand == 0)
		{
			// Triggers the horizontal traffic lights
			LightsHorz();
		}
		// Otherwise
		else
		{
			// Triggers the vertical traffic lights
			LightsVert();
		}
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update() {

        // Blocked crossings skip the countdown, so the remaining time is kept and resumes once
        // unblocked.
        if (!isBlocked)
        {
            // keep on updating the timer
            mTrafficLightTimer -= UnityEngine.Time.deltaTime;

            // If the timer exceeds the limit
            if (mTrafficLightTimer <= 0)
            {
                ChangeTrafficLights();
            }
        }
    }

    /// <summary>
    /// This function is called to flip the traffic lights
    /// </summary>
    public void ChangeTrafficLights()
    {

        // Horizontal and vertical simply swap; a Block state here gets a random direction instead.
        if (mTrafficDirection == TrafficDirection.Horizontal)
        {
            LightsVert();
        } else if (mTrafficDirection == TrafficDirection.Vertical)
        {
            LightsHorz();
        } else
        {
            // Decides the current lights
            int rand = UnityEngine.Random.Range(0, 2);

            if (rand == 0)
            {
                // Triggers the horizontal traffic lights
                LightsHorz();
            }
            else
            {
                // Triggers the vertical traffic lights
                LightsVert();
            }
        }
        
        // Resets the timer
        trafficLightInterval = UnityEngine.Random.Range(mMinTimeBeforeTrafficLightsChange, mMaxTimeBeforeTrafficLightsChange);
        mTrafficLightTimer = trafficLightInterval;        
    }

    /// <summary>
    /// Toggles the block; the direction before blocking is saved so unblocking returns to it rather
    /// than picking a new one.
    /// </summary>
    public void BlockTraffic()
    {
        isBlocked = !isBlocked;
        if (isBlocked)
        {
            // Must be stored before mTrafficDirection is overwritten with Block, or the restore
            // below would bring back Block.
            lastDirection = mTrafficDirection;
            mTrafficDirection = TrafficDirection.Block;
            mTrafficLight.color = mBlockedColor;
        }
        else {
            mTrafficDirection = lastDirection;
            if(mTrafficDirection == TrafficDirection.Horizontal)
            {
                LightsHorz();
            }else if(mTrafficDirection == TrafficDirection.Vertical)
            {
                LightsVert();
            }
        }
    }

	/// <summary>
	/// Controls the vertical lights of an intersection
	/// </summary>
	void LightsVert() {
		// Changes the intensity of the vertical light
		mTrafficLight.intensity = 4.0f;

		// Changes the colour of the light
		mTrafficLight.color = mVerticalColor;
		
		// Sets the vertical flow of traffic
		mTrafficDirection = TrafficDirection.Vertical;

	}

	/// <summary>
	/// Controls the horizontal lights of an intersection
	/// </summary>
	void LightsHorz() {

		// Changes the intensity of the light
		mTrafficLight.intensity = 1.0f;

		// Changes the colour of the light
		mTrafficLight.color = mHorizontalColor;
		
		// Sets the horizontal flow of traffic
		mTrafficDirection = TrafficDirection.Horizontal;		

	}	
}
