using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A road between two intersections; it builds its own mesh and tracks its car count to drive anger
/// and honking.
/// </summary>
public class Road : MonoBehaviour {

    public Intersection mStart;				// The start point of the road
    public Intersection mEnd;				// The end point of the road
    Line line;								// The line that is used to initialise the road

    public Curve mRoadCurve;				// The curve that is outlined for the road
    public float mSpeedLimit;				// Ignore (Polished for earlier version)
    public List<GameObject> mCars;			// The list of GameObject cars within the road
    public Material roadMaterial;			// The material colour of the road

    UI ui;

		public float roadWidth = 1.4f;			// The width of the road
	public int angerLimit = 10;				// How crowded the road gets before cars get angry


	public AudioSource carHonkSource;		// Where the sound of the car horn originates from
	public float minTimeBetweenHorns = .5f;	// Minimum time between car hors
	public float maxTimeBetweenHorns = 2f; 	// Max time between car horns
	public float minVolume = 0.5f;			// Min volume of the horn
	public float maxVolume = 1.0f;			// Max volume of the car horn
	public float minPitch = 0.9f;			// Min pitch of the car horn
	public float maxPitch = 1.1f;			// Max pitch of the car horn
	public float hornVolume = 0.5f;			// The absolute volume of the car horn
	public float maxHornDistance = 50f;		// Max distance the car horn can be heard
	public float minHornDistance = 20f;		// Min distance the horn can be heard

	public AudioReverbFilter reverb;

	private float honkInterval = 1.0f; 		// The time between each honk
	private float honkTimer = 1.0f;			// The honk timer to calculate when to play the next sound

	private float angerTicker = 0f;			// Keeps tracks of how long there has been too many cars for
	private bool angry = false;				// If the cars are angry or not
	private CityAnger cityAnger;			// The power meter of how angry the city gets

	private Object[] carHonks;				// An array of sound for the car horn

	private SoundManager soundMngr;			// The sound manager to handle playing of sounds


    /// <summary>
    /// Returns the count of all cars in the road
    /// </summary>
    public int mCarCount
    {
        get { return mCars.Count; }
    }

    /// <summary>
    /// Draws cubes at the end points of the road
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        if (mStart != null)
        {
            Gizmos.DrawCube(mStart.transform.position, new Vector3(1, 1, 1));
        }

        if (mEnd != null)
        {
            Gizmos.DrawCube(mEnd.transform.position, new Vector3(1, 1, 1));
        }
    }

	// Use this for initialization
	void Start() {

		// Sets the sound manager
		soundMngr = GameObject.FindGameObjectWithTag ("SoundManager").GetComponent<SoundManager> ();

		// An added source gets its 3D distances and volume; an assigned source keeps its own
		// settings.
		if(carHonkSource == null)
		{
			carHonkSource = gameObject.AddComponent<AudioSource>();
			carHonkSource.playOnAwake = false;

			// Set the 3d stuff (not sure if these will work at all)
			carHonkSource.minDistance = minHornDistance;
			carHonkSource.maxDistance = maxHornDistance;
			carHonkSource.volume = hornVolume;
		}

		// Gets the car honk sounds
		carHonks = Resources.LoadAll("Sound/CarHorns");

        // Get a reference to the ui system
        ui = GameObject.Find ("_UI").GetComponent<UI>();
		cityAnger = GameObject.FindGameObjectWithTag ("CityAnger").GetComponent<CityAnger>();       

        // Without an assigned start, the first curve point is made into an intersection so every
        // road has two ends.
        if (mStart == null && mRoadCurve != null)
        {
            if (mRoadCurve.points[0].GetComponent<Intersection>() == null)
            {
                mRoadCurve.points[0].AddComponent<Intersection>();
            }
            mStart = mRoadCurve.points[0].GetComponent<Intersection>();
        }

        if (mEnd == null && mRoadCurve != null) {
            int lastPoint = mRoadCurve.points.Length - 1;
            if (mRoadCurve.points[lastPoint].GetComponent<Intersection>() == null)
            {
                mRoadCurve.points[lastPoint].AddComponent<Intersection>();
            }
            mEnd = mRoadCurve.points[lastPoint].GetComponent<Intersection>();
        }        

        // Set the asphalt material
        if (roadMaterial != null && mRoadCurve != null) {
            // Add required components
            gameObject.AddComponent<MeshFilter>();
            gameObject.AddComponent<MeshRenderer>().sharedMaterial = roadMaterial;
            line = gameObject.AddComponent<Line>(); // This is a ref to the line class to build the road 

            // Set the line width
            line.lineWidth = roadWidth;

            // .. and a lis to hold all the points in the road, should be tweakable
            List<Vector3> points = new List<Vector3>();
            // Samples 21 points from 0 to 1 in steps of 1/20, giving 20 segments in the road mesh.
            for (int j = 0; j < 20 + 1; j++)
            {
                points.Add(mRoadCurve.GetPosition(j / 20f)); // set the starting and the end points
            }                

            // add those points to the road for rendering
            line.AddPoints(points.ToArray());            

            // render it
            line.Build();
        }
        else {
            print("Road rendering problem");
        }                
    }
	
	// Update is called once per frame
	void Update() {

		// Resets the volume while no horn plays, so a honk keeps its random volume below.
		if (!carHonkSource.isPlaying) {
			carHonkSource.volume = hornVolume;
		}

        // If the roads is really busy for too long
        if (mCarCount > angerLimit)
        {
            // Time over the limit builds up and drains at the same rate once the road clears.
            angerTicker += Time.deltaTime;
        }
        else if(angerTicker > 0)
        {
            angerTicker -= Time.deltaTime;
        }
        else if (angry)
        {
            // Runs once, on the frame the ticker runs out while the road is angry.
            angry = false;
            UIEvent eventN;
            eventN.type = UIEventType.RemoveAngryCars;
            eventN.location = mRoadCurve.GetPosition(.5f);
            ui.LogEvent(eventN);
            if (cityAnger != null)
            {
                cityAnger.AngryMobAppeased();
            }
        }
        
        // Anger starts after more than 6 seconds of net crowding; cityAnger is not null checked
        // here.
        if(angerTicker > 6 && !angry)
        {
            angry = true;
            UIEvent tooBusy;
            tooBusy.type = UIEventType.AngryCars;
            tooBusy.location = mRoadCurve.GetPosition(.5f);
            cityAnger.AddAngryMob();
            ui.LogEvent(tooBusy);
        }

        // check if the car horn should sound
        if (angry && !carHonkSource.isPlaying)
        {
            honkTimer -= Time.deltaTime;

            if (honkTimer <= 0)
            {
                // Settles down what pitch and volume it will be
                carHonkSource.pitch = Random.Range(minPitch, maxPitch);
                carHonkSource.volume = Random.Range(minVolume, maxVolume);

                // Sets a random interval for the car horn
                honkInterval = Random.Range(minTimeBetweenHorns, maxTimeBetweenHorns);
                honkTimer = honkInterval;

                // Plays the sound
				soundMngr.PlayRandomClipFromFile(carHonks, carHonkSource);

                // At most one -2 marker every 6 seconds per road, however often it honks.
                if (Time.time >= m_cTime + 6)
                { 
                    GameObject.FindGameObjectWithTag("Score").GetComponent<Rating>().SpawnScore(transform.position, false, -2);
                    m_cTime = Time.time;
                }
            }
        }
    }

    private float m_cTime;

    /// <summary>
    /// Pushes a new car into the cars list in the road
    /// </summary>
    /// <param name="car"></param>
    public void AddCar(GameObject car) {
        // Only objects with a Car component are counted, so other objects cannot make a road
        // angry.
        if (car.GetComponent<Car>() != null) {
            mCars.Add(car);
        }
    }

    /// <summary>
    /// removes a car from the list in the road
    /// </summary>
    /// <param name="car"></param>
    public void RemoveCar(GameObject car) {
        if (car.GetComponent<Car>() != null && mCars.Contains(car)) {
            mCars.Remove(car);
        }
    }
}
