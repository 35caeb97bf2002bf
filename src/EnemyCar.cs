using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a criminal along A*-chosen roads towards its destination and escapes at exit
/// intersections.
/// </summary>
public class EnemyCar : MonoBehaviour
{
	public Road m_road;
	private bool		goingForward;
	public float laneWidth = 0.5f;
	public float heightAboveRoad = 0.3f;
	private float m_Speed;
	public float 	maxSpeed = 0.07f;
	private float m_Position;
	private Curve 	m_Curve;
	public Texture	m_texture;
	public Intersection m_curIntersection;
	public Intersection m_destination;
	private RaycastHit hit = new RaycastHit();
	private float minDist = 5;
	private Vector3 displacement = Vector3.up;
	public List<string> intersectionList = new List<string>();
	public List<int> roadList = new List<int>();
	private Rating mRating;
	public SoundManager soundMngr;
	private UI ui;

	void Start () {
		displacement = Vector3.up*heightAboveRoad;
		soundMngr = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
		// for logging events
		ui = GameObject.Find("_UI").GetComponent<UI>();

		// reverses this certain case -.- if i get it right, the car turns around at dead end, else it wont work.
		if ( Vector3.Distance(transform.position, m_road.mEnd.transform.position ) < Vector3.Distance(transform.position, m_road.mStart.transform.position ) ) {
			goingForward = false;
			m_Position=1;	
		} else {
			goingForward = true;
			m_Position=0;
		}

		m_Speed = maxSpeed;
		m_Curve = m_road.mRoadCurve;
		mRating = GameObject.FindGameObjectWithTag("Score").GetComponent<Rating>();
	}

	void StartFromNearerEnd() {
		// reverses this certain case -.- if i get it right, the car turns around at dead end, else it wont work.
		if ( Vector3.Distance(transform.position, m_road.mEnd.transform.position ) < Vector3.Distance(transform.position, m_road.mStart.transform.position ) ) {
			goingForward = false;
			m_Position=1;	
		} else {
			goingForward = true;
			m_Position=0;
		}
	}
	
/// <summary>
/// Draws a marker over the car, pinned to the screen edge when the car is off-screen.
/// </summary>
void OnGUI() {
	Vector3 pp = Camera.main.WorldToScreenPoint(transform.position);
	Vector2 v2 = new Vector2(pp.x, pp.y);
	// default positions are inverted cause widht,height and screenpoint axis are inverted, need to put it back together
	// also dont really know why does negative respawn at positive axis, or vice versa, thus switched comparisment signs every time
	if ( v2.x < 0 ) {
		GUI.DrawTexture(new Rect (0, Screen.height - v2.y - 50, 40, 40), m_texture);	
	} else if ( v2.x > Screen.width ) {
		GUI.DrawTexture(new Rect (Screen.width - 40, Screen.height - v2.y - 50, 40, 40), m_texture);		
	} else if ( v2.y < 0 ) {
		GUI.DrawTexture(new Rect(v2.x-20, Screen.height - 40 , 40, 40), m_texture);	
	} else if ( v2.y > Screen.height ) {
		GUI.DrawTexture(new Rect(v2.x-20 , 0, 40, 40), m_texture);	
	} else {
		GUI.DrawTexture(new Rect (v2.x - 20, Screen.height - v2.y - 50, 40, 40), m_texture);	
	}
}
	
	void Update ()
	{
		displacement = Vector3.up*heightAboveRoad;
		if(m_Curve == null) {
			if(m_road != null) {
				m_Curve = m_road.mRoadCurve;
			} else {
				ChooseRoad();
				return;
			}
		}
		// A car in front stops the criminal until the ray no longer hits anything.
		if(Physics.Raycast(transform.position ,transform.forward, out hit, 3) ){
			if(hit.collider.tag == "Car") {
				m_Speed = 0;	
			}
			if(hit.collider.tag == "Intersection") 
			{
					Intersection temp = (Intersection)hit.collider.gameObject.GetComponent(typeof(Intersection));
					m_curIntersection = temp;
					// Escape destroys the object, but the rest of this Update still runs this
					// frame.
					if(temp.mIsExitPoint) {
						Escape();
					}
					
					if(intersectionList.Count != 0) {
						// A name is logged only when it differs from the last, so repeated hits on
						// one intersection add it once.
						if(temp.name != intersectionList[intersectionList.Count-1]) {
							intersectionList.Add(temp.name);
						}	
					} else {
						intersectionList.Add(temp.name);
					}
			}
		} else {
			m_Speed = maxSpeed;
		}
		
		
		if(goingForward){
			// Move towards next Points
			if(Vector3.Distance(transform.position, m_Curve.GetPosition(m_Position)) < minDist){
				// The parameter advances with frame time, so the curve step depends on the frame
				// rate.
				m_Position += Time.deltaTime;
			}
						
			Vector3 direction = m_Curve.GetPosition(m_Position) + transform.right*laneWidth + displacement - transform.position;
			transform.Translate(direction.normalized * m_Speed, Space.World);
			transform.LookAt(m_Curve.GetPosition(m_Position + 0.01f) + transform.right * laneWidth + displacement);
			
			//If position is bigger than 1, get new crossroad
			if(m_Position >= 1){
				ChooseRoad();
				SetCurve(m_road.mRoadCurve);
			}
		}else {
			// Move towards next Points
			if(Vector3.Distance(transform.position, m_Curve.GetPosition(m_Position)) < minDist){
				m_Position -= Time.deltaTime;
			}	
			
			Vector3 direction = m_Curve.GetPosition(m_Position) + transform.right*laneWidth + displacement - transform.position;
			transform.Translate(direction.normalized * m_Speed, Space.World);
			transform.LookAt(m_Curve.GetPosition(m_Position - 0.01f)	+ transform.right * laneWidth+ displacement);

			//If position is smaller than 0, get new crossroad
			if(m_Position <= 0){
				ChooseRoad();
				SetCurve(m_road.mRoadCurve);
			}
		}
	}

	void Escape() {
		// logs event
		UIEvent eve;
		eve.type = UIEventType.EscapedCrim;
		eve.location = transform.position;
		ui.LogEvent(eve);
		soundMngr.PlayCriminalEscape();
		mRating.SpawnScore(transform.position, false, -10);
		Destroy(this.gameObject);
	}
	
	void SetCurve(Curve newCurve){
		m_Curve = newCurve;
	}
	
	public void SlowDown() {
		maxSpeed -= 0.02f;
	}
	
	public void SpeedUp() {
		maxSpeed += 0.02f;
	}
	
	
	void ChooseRoad()
	{
		if(goingForward)
			m_curIntersection = m_road.mEnd;
		else
			m_curIntersection = m_road.mStart;
		
		// Routing comes from the s_astar component, which must be on the same object.
		m_road = GetComponent<s_astar>().NextNode(m_curIntersection,m_destination);
		
		// After a road change, direction and parameter are reset from whichever road end is
		// nearer.
		StartFromNearerEnd();
	}
}
