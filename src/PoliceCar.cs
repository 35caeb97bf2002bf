using UnityEngine;

/// <summary>
/// Chases one target along road curves, picking each next road by path search toward the target's
/// destination.
/// </summary>
public class PoliceCar : MonoBehaviour {

    public float maxSpeed = 0.07f;
    public float laneWidth = 0.5f;
    public float heightAboveRoad = 0.3f;
    public Road m_road;
    private RaycastHit hit = new RaycastHit();
    private float minDist = 5.0f;

    private float m_Speed;
    private float m_Position;
    private Curve m_Curve;
    private Vector3 displacement = Vector3.up;

    private int index;
    private bool goingForward;
    private bool start;
    private int count;

    public EnemyCar targetEnemy;

    private Rating mRating;
	private UI ui;
	private GameObject mExplosion;

    public Intersection m_curIntersection;
    public Intersection m_destination;

	public SoundManager soundMngr;

    // Use this for initialization
    void Start() {
		// Loads the explosion prefab
		mExplosion = (GameObject)Resources.Load("Prefabs/ExplosionFX");

		// Gets the sound manager
		soundMngr = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();

		// Gets the UI system
		ui = GameObject.Find ("_UI").GetComponent<UI> ();

        // if we are closer to the end of the road than to its start, we are traveling backward
        if (Vector3.Distance(transform.position, m_road.mEnd.transform.position) < Vector3.Distance(transform.position, m_road.mStart.transform.position))
        {
            goingForward = false;
            // Position is the curve parameter from 0 at mStart to 1 at mEnd, so a car nearer the
            // end starts at 1 and runs backward.
            m_Position = 1;
        }
        else
        {
            goingForward = true;
            m_Position = 0;
        }

        // speed the car is traveling
        m_Speed = maxSpeed;

        // set the curve the car is traveling on
        m_Curve = m_road.mRoadCurve;

        // get the rating information
        mRating = GameObject.FindGameObjectWithTag("Score").GetComponent<Rating>();        
    }

    public void Explode(GameObject _other) {		

		// Creates the explosion
		Instantiate (mExplosion, _other.transform.position, Quaternion.identity);

		// Destroys the colliding car, taking it off its road and the car count
        GameObject.Find("_CarManager").GetComponent<CarManager>().RemoveCar(_other);

        // slowdown the car due to explosion
		m_Speed = m_Speed / 2;
        // Each hit halves the speed; the next frame restores it to maxSpeed unless a car is still
        // ahead.
        return;
    }

    // Update is called once per frame
    void Update() {
        // lets make sure that the rigidbody is not left asleep
        rigidbody.WakeUp();

        // lets set the displacemnt to be determined by the height
        displacement = Vector3.up * heightAboveRoad;

        // if the target is gone, remove this car
        if (targetEnemy == null) {            
			// Destroy takes effect after this frame, so the rest of Update still runs once.
			Destroy(this.gameObject);
        }

        // if we find ourselves without a m_curve, find the closest road and manage from that
        if (m_Curve == null) {
            if (m_road != null) {
                m_Curve = m_road.mRoadCurve;
            }
            else {
                // With no road there is nothing to follow, so the frame ends after picking one.
                ChooseRoad();
                return;
            }
        }        
		
		// Debug lien to show the cars rayCast distance
		Debug.DrawRay(transform.position, transform.forward * 3, Color.green);

		// If the ray hits something
		if (Physics.Raycast(transform.position, transform.forward, out hit, 3)) {
			// If the ray hits an object that isn't a car
			if (hit.collider.tag != "Car") {
				// Speed up
				m_Speed = maxSpeed;
			}

			// Otherwise
			else if (hit.collider.tag == "Car") {
				// Show explosion
				Explode(hit.collider.gameObject);
			}

			// If the car hits an intersection
			if (hit.collider.tag == "Intersection") {

				// Sets the intersection component
				Intersection intersection = (Intersection)hit.collider.gameObject.GetComponent(typeof(Intersection));

				// Sets the current intersection
				m_curIntersection = intersection;

			}

			// Otherwise if it hits a criminal, capture it
			else if (hit.collider.tag == "Criminal") {
                // Capture destroys this police car as well as the criminal.
                CaptureCriminal(hit.transform.gameObject);
            }
        }
        else {
            m_Speed = maxSpeed;
        }

        // if we are headed forward
        if (goingForward) {
            // The curve parameter only moves on once the car is within minDist of its current
            // point, so the car never outruns the point it steers toward.
            if (Vector3.Distance(transform.position, m_Curve.GetPosition(m_Position)) < minDist) {
                m_Position += Time.deltaTime;
            }

            // The lane offset uses the car's own right vector, so backward travel ends up in the
            // opposite lane of the road.
            Vector3 offset = m_Curve.GetPosition(m_Position) + (transform.right * laneWidth) + displacement - transform.position;
            transform.Translate(offset.normalized * m_Speed, Space.World);

            transform.LookAt(m_Curve.GetPosition(m_Position + 0.01f) + (transform.right * laneWidth) + displacement);
                        
            // if we have passed the end of one curve, switch
            if (m_Position >= 1.0f) {
                // The next road comes from path search; StartFromNearerEnd inside ChooseRoad then
                // resets direction and position for it.
                ChooseRoad();
                SetCurve(m_road.mRoadCurve);
            }
        }
        // if we are headed backward
        else {
            if (Vector3.Distance(transform.position, m_Curve.GetPosition(m_Position)) < minDist) {                
                m_Position -= Time.deltaTime;
            }

            Vector3 offset = (m_Curve.GetPosition(m_Position) + (transform.right * laneWidth) + displacement) - transform.position;
            transform.Translate(offset.normalized * m_Speed, Space.World);
            transform.LookAt(m_Curve.GetPosition(m_Position - 0.01f) + (transform.right * laneWidth) + displacement);

            // if we have passed the end of one curve, switch
            if (m_Position <= 0.0f) {
                ChooseRoad();
                SetCurve(m_road.mRoadCurve);
            }
        }
    }

    /// <summary>
    /// Each call changes maxSpeed by 0.01 with no lower or upper bound.
    /// </summary>
    public void SlowDown() {
        maxSpeed -= 0.01f;
    }

    public void SpeedUp() {
        maxSpeed += 0.01f;
    }

    /// <summary>
    /// Logs, plays the sound, removes the criminal, raises the rating and shows a +10 marker, then
    /// removes this car.
    /// </summary>
    public void CaptureCriminal(GameObject other) {
        // Create a new UIEvent
        UIEvent uiEvent;

		//Sets the type
		uiEvent.type = UIEventType.CapturedCrim;

		// Sets the location of the event
		uiEvent.location = other.transform.position;

		// Logs the event in the UI (remove if you dont want the messages)
		ui.LogEvent(uiEvent);

		// Plays the corresponding sound for a criminal being captured
		soundMngr.PlayCriminalCaptured();

		// Deletes the criminal
        Destroy(other);

        // Gains rating
        mRating.CriminalCaptureRatingGain();

        // Spawn a green arrow
        mRating.SpawnScore(transform.position, true, 10);

        Destroy(gameObject);
    }

    void SetCurve(Curve newCurve) {
        m_Curve = newCurve;
    }

    /// <summary>
    /// Same direction choice as Start, rerun after switching road so the car begins at whichever
    /// end it is nearer.
    /// </summary>
    void StartFromNearerEnd() {
        if (Vector3.Distance(transform.position, m_road.mEnd.transform.position) < Vector3.Distance(transform.position, m_road.mStart.transform.position))
        {
            goingForward = false;
            m_Position = 1;
        }
        else
        {
            goingForward = true;
            m_Position = 0;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Car") {
            Explode(other.gameObject);
        }
    }

    /// <summary>
    /// The crossing reached depends on direction: mEnd when going forward, mStart when going
    /// backward.
    /// </summary>
    void ChooseRoad() {
        if (goingForward) {
            m_curIntersection = m_road.mEnd;
        }
        else {
            m_curIntersection = m_road.mStart;
        }

        if (targetEnemy != null) {
            m_road = GetComponent<s_astar>().NextNode(m_curIntersection, targetEnemy.GetComponent<EnemyCar>().m_destination);
            StartFromNearerEnd();
        }
    }
}
