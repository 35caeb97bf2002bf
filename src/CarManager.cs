using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns ordinary cars and police chases at exit intersections and tracks how many are alive.
/// </summary>
public class CarManager : MonoBehaviour
{	
		public GameObject mCar;
		private List<Intersection> mSpawnPoints;
		public float mSpawnRate = 10;
		public int maxCars = 15;
		int currCarCount = 0;
		float mSpawnTimer = 10f;
		float mSpawnInterval = 10f;
		Score mScore;
		public GameObject criminalPrefab;
		public GameObject policePrefab;
		public float minTimeBetweenChases = 10.0f;
		public float maxTimeBetweenChases = 30.0f;
		private float timeBetweenChasesTimer;
		public int minCarsToSpawnAtStartPerIntersection = 5;
		public int maxCarsToSpawnAtStartPerIntersection = 10;
		public int maxChases = 5;
		private int currentChases = 0;
		public float criminalHeadStartInSec = 3;
		private UI ui;
		public AudioClip mChaseAlertClip;
		public AudioSource mChaseAlert;
		public float sirenVolume = 0.2f;
		public SoundManager soundMngr;


		void Start ()
		{
				// get UI and sound manager
				ui = GameObject.Find("_UI").GetComponent<UI>();
				if (soundMngr == null) {
						soundMngr = GameObject.Find("_SoundManager").GetComponent<SoundManager>();
				}
				
				mSpawnPoints = new List<Intersection> ();

				// mSpawnRate counts cars per minute, e.g. 10 gives one spawn every 6 seconds.
				mSpawnInterval = 60f / mSpawnRate;
				mSpawnTimer = mSpawnInterval;

				FindSpawnPoints ();
				timeBetweenChasesTimer = Random.Range (minTimeBetweenChases, maxTimeBetweenChases);

				if (mCar.GetComponent<Car> () == null) {
						print ("Car prefab not assigned correctly");
				}
				
				mScore = GameObject.FindGameObjectWithTag ("Score").GetComponent<Score> ();
		
				if (mScore == null) {
						print ("Failed to find Score");
				}

				// Spawn initial cars at random intersections				
				GameObject[] objs = GameObject.FindGameObjectsWithTag ("Intersection");
				foreach (GameObject obj in objs) {
						// The upper bound of int Random.Range is exclusive, so 5 to 10 yields 5 to
						// 9 cars per intersection.
						int randCar = Random.Range (minCarsToSpawnAtStartPerIntersection, maxCarsToSpawnAtStartPerIntersection);
						for (int i = 0; i < randCar; i++) {
								SpawnCar (obj.GetComponent<Intersection> ());
						}
				}

				// prepares sounds for being played
				if (gameObject.GetComponent<AudioSource> () == null) {
						mChaseAlert = gameObject.AddComponent<AudioSource> ();
				} else {
						mChaseAlert = gameObject.GetComponent<AudioSource> ();
				}
				if (mChaseAlertClip != null) {
						mChaseAlert.clip = mChaseAlertClip;
						mChaseAlert.loop = false;
						mChaseAlert.volume = sirenVolume;
				}
		}
		void Update ()
		{
				// gaming starts when the introduction audio stops playing.
				// otherwise car start spawning while introduction audio is still playing and cannot give feedback that start spawning
				if (!soundMngr.isPlayingIntroduction) {
						mSpawnTimer -= Time.deltaTime;
						timeBetweenChasesTimer -= Time.deltaTime;
				}

				// Runs even with no spawn points; an empty list would make the index out of range.
				if (timeBetweenChasesTimer <= 0 && currentChases < maxChases) {
						int temp = Random.Range (0, mSpawnPoints.Count);
						StartCoroutine (SpawnPoliceChase (mSpawnPoints [temp]));
						currentChases++;
						timeBetweenChasesTimer = Random.Range (minTimeBetweenChases, maxTimeBetweenChases);
				}
				if (mSpawnTimer <= 0 && mSpawnPoints.Count > 0 && currCarCount < maxCars) {
						int temp = Random.Range (0, mSpawnPoints.Count);
						SpawnCar (mSpawnPoints [temp]);
						mSpawnTimer = mSpawnInterval;

				}	
		}

		void FindSpawnPoints ()
		{
				GameObject[] objs = GameObject.FindGameObjectsWithTag ("Intersection");
				for (int i = 0; i < objs.Length; i++) {
						// Only exit intersections become spawn points, so cars enter where they
						// can later leave.
						if (objs [i].GetComponent<Intersection> ().mIsExitPoint) {
								mSpawnPoints.Add (objs [i].GetComponent<Intersection> ());
						}
				}
		}

		public void SpawnCar (Intersection intersectionToSpawnAt)
		{
				if (currCarCount < maxCars) {
						GameObject newCar = (GameObject)Instantiate (mCar, intersectionToSpawnAt.transform.position, Quaternion.identity);
						Car thecar = newCar.GetComponent<Car> ();
						thecar.m_road = intersectionToSpawnAt.mConnection [Random.Range (0, intersectionToSpawnAt.mConnection.Length)];
						thecar.m_road.AddCar (thecar.gameObject);
						currCarCount++;

						RaycastHit hit = new RaycastHit ();
						// A car that spawns overlapping another within its own length is removed
						// immediately, with no exit reported.
						if (Physics.Raycast (newCar.transform.position, newCar.transform.forward, out hit, newCar.renderer.GetComponent<MeshFilter> ().mesh.bounds.size.z)) {
								if (hit.collider.tag == "Car" || hit.collider.tag == "Police" || hit.collider.tag == "Criminal") {
										RemoveCar (newCar);
								}
						}
				}
		}

		/// <summary>
		/// Sends a criminal out at once and a police car after the head start, both on the same
		/// road.
		/// </summary>
		public IEnumerator SpawnPoliceChase (Intersection intersectionToSpawnAt)
		{	
				Road roadTaken = intersectionToSpawnAt.mConnection [Random.Range (0, intersectionToSpawnAt.mConnection.Length)];
				GameObject newCriminal = (GameObject)Instantiate (criminalPrefab, intersectionToSpawnAt.transform.position, Quaternion.identity);
				
				// log event (redundant feedback)
				UIEvent eve;
				eve.type = UIEventType.EnteringCrim;
				eve.location = intersectionToSpawnAt.transform.position;
				ui.LogEvent(eve);
				
				int randomSpawn = Random.Range (0, mSpawnPoints.Count);
				// Another spawn point is the destination; with only one, the criminal heads back to it.
				while (mSpawnPoints.Count > 1 && mSpawnPoints[randomSpawn] == intersectionToSpawnAt) {
						randomSpawn = Random.Range(0, mSpawnPoints.Count);
				}
				
				newCriminal.GetComponent<EnemyCar> ().m_curIntersection = intersectionToSpawnAt;
				newCriminal.GetComponent<EnemyCar> ().m_destination = mSpawnPoints [randomSpawn];
				newCriminal.GetComponent<EnemyCar> ().m_road = roadTaken;

				yield return new WaitForSeconds (criminalHeadStartInSec);

				GameObject newPolice = (GameObject)Instantiate (policePrefab, intersectionToSpawnAt.transform.position, Quaternion.identity);
				// A destroyed object compares equal to null in Unity, so this detects a criminal
				// that left during the wait.
				if (newCriminal != null) {
						newPolice.GetComponent<PoliceCar> ().m_curIntersection = intersectionToSpawnAt;
						newPolice.GetComponent<PoliceCar> ().m_destination = newCriminal.GetComponent<EnemyCar> ().m_destination;
						newPolice.GetComponent<PoliceCar> ().m_road = roadTaken;
						newPolice.GetComponent<PoliceCar> ().targetEnemy = newCriminal.GetComponent<EnemyCar> ();
						
						PlayChaseAlert (newPolice.transform.position);

						// the chase, counted when it was scheduled, is on until the criminal is caught
						// or escapes
						while (newCriminal != null) {
								yield return null;
						}
						currentChases--;

				} else {
						// criminal escaped in between, no need to spawn police car anymore
						Destroy (newPolice);
						
						currentChases--;
				}
		}

		public void PlayChaseAlert (Vector3 chaseWorldPosition)
		{
				soundMngr.PlayCriminalAppearance();
				if (mChaseAlert != null && mChaseAlertClip != null) {
						mChaseAlert.transform.position = chaseWorldPosition;
						mChaseAlert.Play ();
				}
		}
		
		/// <summary>
		/// A car leaving at an exit lowers the car count and reports an exit to the score.
		/// </summary>
		public void DestroyCar (GameObject car) {
				Destroy (car);
				currCarCount--;
				mScore.CarExited();
		}

		/// <summary>
		/// Takes a car that did not leave off its road and the car count, with no exit reported.
		/// </summary>
		public void RemoveCar (GameObject car) {
				car.GetComponent<Car> ().m_road.RemoveCar (car);
				Destroy (car);
				currCarCount--;
		}
}
