/*
 * Drives an ordinary traffic car along its Road's Curve by chasing the point at weight m_Position,
 * which steps by 0.02 each time the car comes within minDist of it. Each frame a short forward ray
 * slows the car behind a car heading the same way, or stops it at an Intersection whose traffic
 * direction holds its slot. Past either end of the curve, ChooseRoad moves the car onto another
 * connection of the reached intersection, or hands it to CarManager.DestroyCar at an exit point.
 */
using UnityEngine;

public enum CarState
{
		NORMAL, POLICE, CRIMINAL
}

public class Car : MonoBehaviour
{
		public Road m_road;
		public float maxSpeed = 0.5f;
		public float laneWidth = 0.5f;
		public float heightAboveRoad = 0.3f;
		/// <summary>
		/// Distance per frame, not per second: Translate uses it without Time.deltaTime.
		/// </summary>
		float m_Speed = 0.5f;
		/// <summary>
		/// Weight passed to Curve.GetPosition; it runs to 1.05 or -0.05 before the road changes.
		/// </summary>
		float m_Position;
		Curve m_Curve;
		RaycastHit hit = new RaycastHit ();
		float minDist = 6;
		Vector3 displacement = Vector3.up;
		public bool goingForward;
		int index;
		CarManager mCarManager;

		void Start ()
		{
				m_Speed = maxSpeed;
				m_Curve = m_road.mRoadCurve;
				displacement = Vector3.up * heightAboveRoad;
		
				// The car starts at the nearer end and drives away from it, so a car placed closer
				// to mEnd starts at weight 1 and runs backward.
				if (Vector3.Distance (transform.position, m_road.mEnd.transform.position) < Vector3.Distance (transform.position, m_road.mStart.transform.position)) {
						goingForward = false;
						m_Position = 1;	
				} else {
						goingForward = true;
						m_Position = 0;
				}
		
				mCarManager = GameObject.Find ("_CarManager").GetComponent<CarManager> ();
		
				if (mCarManager == null) {
						print ("Could not find Car manager");
				}
		}

		void Update ()
		{
				displacement = Vector3.up * heightAboveRoad;
				// Cleared by a holding intersection ahead so the car waits instead of switching
				// roads this frame.
				bool doneLookingForward = true;
		
				if (Physics.Raycast (transform.position, transform.forward, out hit, 3.5f)) {
			
						if (hit.collider.tag == "Car" || hit.collider.tag == "Criminal" || hit.collider.tag == "Police") {
								Vector3 other_carForward = hit.collider.gameObject.transform.forward;
								Vector3 playerCarForward = transform.forward;
								float result = Vector3.Dot (playerCarForward, other_carForward);
								// A dot product above 0.5 means the headings are within 60
								// degrees, so oncoming cars in the other lane do not slow this
								// one.
								if (result > 0.5) {
										// Half the gap minus the car's scaled length, times
										// maxSpeed: a hit at 3 units with length 1 gives (1.5 - 1)
										// * 0.5 = 0.25. A gap under twice the length gives a
										// negative speed, which backs the car away.
										m_Speed = (hit.distance / 2 - (this.renderer.GetComponent<MeshFilter> ().mesh.bounds.size.z * transform.localScale.z)) * maxSpeed;
								}
						} else {
								m_Speed = maxSpeed;
						}
			
						if (hit.collider.tag == "Intersection") {
				
								// Only the half of the road leading toward the intersection obeys
								// it, so a car does not stop for the one it just left.
								if ((m_Position >= 0.5f && goingForward) || (m_Position < 0.5f && !goingForward)) {
										Intersection temp = (Intersection)hit.collider.gameObject.GetComponent (typeof(Intersection));
										// If several slots hold this road, the last one wins. If
										// none does, index keeps its previous value.
										for (int i = 0; i < temp.mConnection.Length; i++) {
												if (temp.mConnection [i] == m_road) {
														index = i;
												}
										}
										// Exit points never hold. Even slots wait while traffic is
										// Vertical and odd slots while it is Horizontal, and Block
										// holds every slot.
										if (temp.mIsExitPoint) {
										} else if (index % 2 == 0 && temp.mTrafficDirection == TrafficDirection.Vertical) {
												m_Speed = 0;
												doneLookingForward = false;
										} else if (index % 2 == 1 && temp.mTrafficDirection == TrafficDirection.Horizontal) {
												m_Speed = 0;
												doneLookingForward = false;
										} else if (temp.mTrafficDirection == TrafficDirection.Block) {
												m_Speed = 0;
												doneLookingForward = false;
										}
								}
						}
				} else {
						m_Speed = maxSpeed;
				}
				if (goingForward) {
						// Move towards next Points
						if (Vector3.Distance (transform.position, m_Curve.GetPosition (m_Position)) < minDist) {
								// A fixed 0.02 step gives about 53 target points from 0 to 1.05,
								// whatever the road's length.
								m_Position += 0.02f;
						}
						// The target is shifted by laneWidth to the car's right and by
						// heightAboveRoad upward, so the two directions keep to separate lanes.
						Vector3 direction = m_Curve.GetPosition (m_Position) + transform.right * laneWidth + displacement - transform.position;
						transform.Translate (direction.normalized * m_Speed, Space.World);
						transform.LookAt (m_Curve.GetPosition (m_Position + 0.01f) + transform.right * laneWidth + displacement);

						//If position is bigger than 1, get new crossroad
						if (m_Position > 1.05f && doneLookingForward) {
								// At an exit m_road is left unchanged, so SetCurve reassigns the
								// same curve.
								ChooseRoad ();
								SetCurve (m_road.mRoadCurve);
						}
				} else {
						// Move towards next Points
						if (Vector3.Distance (transform.position, m_Curve.GetPosition (m_Position)) < minDist) {
								m_Position -= 0.02f;
						}
						Vector3 direction = m_Curve.GetPosition (m_Position) + transform.right * laneWidth + displacement - transform.position;
						transform.Translate (direction.normalized * m_Speed, Space.World);
						transform.LookAt (m_Curve.GetPosition (m_Position - 0.01f) + transform.right * laneWidth + displacement);

						//If position is smaller than 0, get new crossroad
						if (m_Position <= -0.05f && doneLookingForward) {
								ChooseRoad ();
								SetCurve (m_road.mRoadCurve);
						}
				}
		}

		void SetCurve (Curve newCurve)
		{
				m_Curve = newCurve;
		}

		/// <summary>
		/// The car leaves the old road's list first; a new road registers it only when one is
		/// chosen, not at an exit.
		/// </summary>
		void ChooseRoad ()
		{
				//Choose new Road
				m_road.RemoveCar (gameObject);
				// At an intersection with one connection the draw is skipped and slot 0 is used,
				// so the car turns back onto that road.
				int newIndex = 0;
				if (goingForward) {
						if (m_road.mEnd.mIsExitPoint) {
								// Destroy gameObject
								mCarManager.DestroyCar (gameObject);
						} else {			
								if (m_road.mEnd.mConnection.Length > 1) {
										// Redraws until the pick differs from the current road, so
										// with other choices the car never turns back.
										do {
												newIndex = Random.Range (0, m_road.mEnd.mConnection.Length);
										} while (m_road.mEnd.mConnection [newIndex] == m_road);
								}
				
								// The new road's direction comes from which of its ends is this
								// intersection: ending here means running it backward from weight
								// 1, starting here means forward from 0.
								if (m_road.mEnd == m_road.mEnd.mConnection [newIndex].mEnd) {// Must be teh end one
										goingForward = false;
										m_Position = 1;
								} else if (m_road.mEnd == m_road.mEnd.mConnection [newIndex].mStart) {// Must be the start one
										goingForward = true;
										m_Position = 0;
								} else {
										print ("Shit");
								}
				
								m_road = m_road.mEnd.mConnection [newIndex];
								m_road.AddCar (gameObject);
						}
				} else {
						// Same choice, made at the start intersection when travelling backward.
						if (m_road.mStart.mIsExitPoint) {
								// Destroy gameObject
								mCarManager.DestroyCar (gameObject);
						} else {			
								if (m_road.mStart.mConnection.Length > 1) {
										do {
												newIndex = Random.Range (0, m_road.mStart.mConnection.Length);
										} while (m_road.mStart.mConnection [newIndex] == m_road);
								}
				
								if (m_road.mStart == m_road.mStart.mConnection [newIndex].mEnd) {// Must be teh end one
										goingForward = false;
										m_Position = 1;
								} else if (m_road.mStart == m_road.mStart.mConnection [newIndex].mStart) {// Must be the start one
										goingForward = true;
										m_Position = 0;
								} else {
										print ("Shit");
								}
				
								m_road = m_road.mStart.mConnection [newIndex];
								m_road.AddCar (gameObject);
						}
				}
		}
}
