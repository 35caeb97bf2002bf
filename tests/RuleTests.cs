using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases together.
/// </summary>
public class RuleTests : Playing {

	static GameObject Point (float x, float y) {
		GameObject point = new GameObject ("point");
		point.transform.position = new Vector3 (x, y, 0);
		return point;
	}

	[Fact]
	public void ACurveInterpolatesItsControlPointsAndMeasuresItsLength () {
		// With no points set, the curve's position at any t is its own transform's position, here
		// (7, 7, 7).
		Curve arch = new GameObject ("arch").AddComponent<Curve> ();
		arch.transform.position = new Vector3 (7, 7, 7);
		Assert.True (arch.GetPosition (0.5f) == arch.transform.position);
		arch.points = new[] { Point (0, 0), Point (2, 2), Point (4, 0) };
		Assert.True (arch.GetPosition (0) == Vector3.zero);
		// The midpoint (2, 1, 0) is what weights 0.25, 0.5 and 0.25 on the three points give:
		// 0.5·(2, 2) + 0.25·(4, 0).
		Assert.True (arch.GetPosition (0.5f) == new Vector3 (2, 1, 0));
		Assert.True (arch.GetPosition (1) == new Vector3 (4, 0, 0));
		// Moving the middle point onto the x axis puts all three points on one line from 0 to 4,
		// so the measured length is 4 whatever the resolution; the third argument of Assert.Equal
		// compares to three decimal places.
		arch.points [1].transform.position = new Vector3 (2, 0, 0);
		arch.lineResolution = 4;
		Assert.Equal (4, arch.GetLength (), 3);
	}

	[Fact]
	public void ARoadWithoutAnEndTakesOrAddsACrossingAtItsCurvesEnd () {
		Engine.LoadLevel ("MegaCity");
		// The end object has a renderer and mesh but no Intersection, so the road must add one to
		// it.
		GameObject bare = new GameObject ("bare end");
		bare.AddComponent<MeshRenderer> ();
		bare.AddComponent<MeshFilter> ();
		Road road = new GameObject ("spur").AddComponent<Road> ();
		road.mRoadCurve = road.gameObject.AddComponent<Curve> ();
		road.mRoadCurve.points = new[] { GameObject.Find ("Crossing 1,1"), bare };
		Engine.Frame ();
		Assert.Same (Find<Intersection> ("Crossing 1,1"), road.mStart);
		Assert.Same (bare.GetComponent<Intersection> (), road.mEnd);
		// Assert.Same also passes when both values are null, so this checks that an Intersection
		// really was added.
		Assert.NotNull (road.mEnd);
	}

	[Fact]
	public void PathSearchTakesTheRoadNearerTheGoalAndOfTwoTheLessCrowded () {
		QuietCity ();
		s_astar search = new GameObject ("search").AddComponent<s_astar> ();
		Intersection from = Find<Intersection> ("Crossing 1,1");
		// From Crossing 2,1 the exit is one road away, so that road is the answer.
		Assert.Equal ("Road Crossing 2,1 to Exit 3,1", search.NextNode (Find<Intersection> ("Crossing 2,1"), Find<Intersection> ("Exit 3,1")).name);
		// Crossing 1,1 to 2,2 has two equally short routes, through 2,1 or through 1,2; with empty
		// roads the one to 2,1 is taken.
		Assert.Equal ("Road Crossing 1,1 to Crossing 2,1", search.NextNode (from, Find<Intersection> ("Crossing 2,2")).name);
		// Ten plain objects in the first connection's mCars make that road the more crowded one,
		// which switches the choice to the road through 1,2.
		for (int i = 0; i < 10; i++) {
			from.mConnection [0].mCars.Add (new GameObject ("queued"));
		}
		Assert.Equal ("Road Crossing 1,1 to Crossing 1,2", search.NextNode (from, Find<Intersection> ("Crossing 2,2")).name);
	}

	[Fact]
	public void UnblockingRestoresTheDirectionAndAChangeLeavesBlock () {
		QuietCity ();
		Intersection crossing = Find<Intersection> ("Crossing 1,2");
		// Changing the lights first leaves the crossing in a direction other than Block, which the
		// second BlockTraffic must restore.
		crossing.ChangeTrafficLights ();
		TrafficDirection had = crossing.mTrafficDirection;
		crossing.BlockTraffic ();
		// Seven seconds of running must not move the crossing out of Block on its own.
		Engine.Run (7);
		Assert.Equal (TrafficDirection.Block, crossing.mTrafficDirection);
		crossing.BlockTraffic ();
		Assert.Equal (had, crossing.mTrafficDirection);
		crossing.mTrafficDirection = TrafficDirection.Block;
		// A forced Block is left by a light change, which also sets the light: intensity 1 for
		// Horizontal, 4 for the other direction.
		crossing.ChangeTrafficLights ();
		Assert.NotEqual (TrafficDirection.Block, crossing.mTrafficDirection);
		Assert.Equal (crossing.mTrafficDirection == TrafficDirection.Horizontal ? 1f : 4f, crossing.light.intensity);
	}

	/// <summary>
	/// Exit 0,1's road is an east-west road of Crossing 1,1 (index 2), Exit 1,0's a north-south one
	/// (index 3); a second car slows behind the first instead of running into it.
	/// </summary>
	[Fact]
	public void ACarStopsForTheLightAgainstItsRoadAndQueuesBehindAnother () {
		CarManager manager = QuietCity ();
		Intersection crossing = Find<Intersection> ("Crossing 1,1");
		// Both timer limits set to 1000 keep the lights from changing by themselves during the
		// test.
		crossing.mMinTimeBeforeTrafficLightsChange = crossing.mMaxTimeBeforeTrafficLightsChange = 1000;
		crossing.ChangeTrafficLights ();
		crossing.mTrafficDirection = TrafficDirection.Vertical;
		manager.SpawnCar (Find<Intersection> ("Exit 0,1"));
		manager.SpawnCar (Find<Intersection> ("Exit 1,0"));
		// The array is taken before the third spawn, so cars [0] and cars [1] are the first two
		// cars, in the order the tag search returns them.
		GameObject[] cars = GameObject.FindGameObjectsWithTag ("Car");
		Engine.Run (1);
		manager.SpawnCar (Find<Intersection> ("Exit 0,1"));
		Engine.Run (2);
		// With Vertical set, the car from the east-west exit waits before the crossing, between x
		// = -15.5 and -11.5.
		Assert.InRange (cars [0].transform.position.x, -15.5f, -11.5f);
		Assert.NotSame (Find<Road> ("Road Exit 1,0 to Crossing 1,1"), cars [1].GetComponent<Car> ().m_road);
		// [^1] is the last car found, the one spawned after one second.
		GameObject second = GameObject.FindGameObjectsWithTag ("Car") [^1];
		// The second car must stop 1.5 to 4 units behind the first, neither overlapping it nor
		// hanging back far.
		Assert.InRange (cars [0].transform.position.x - second.transform.position.x, 1.5f, 4f);
		crossing.mTrafficDirection = TrafficDirection.Horizontal;
		manager.SpawnCar (Find<Intersection> ("Exit 1,0"));
		Engine.Run (1);
		// After the switch to Horizontal, the first car has either been destroyed or moved off its
		// starting road.
		Assert.True (cars [0] == null || cars [0].GetComponent<Car> ().m_road != Find<Road> ("Road Exit 0,1 to Crossing 1,1"));
		Assert.InRange (GameObject.FindGameObjectsWithTag ("Car") [^1].transform.position.z, -15.5f, -11.5f);
	}

	/// <summary>
	/// With room for one chase, cars leaving let no second one in, and the next comes once the
	/// criminal is gone; in a city with one exit, the criminal heads back to it.
	/// </summary>
	[Fact]
	public void ChasesComeOneAtATimeWhateverCarsLeaveAndOneExitIsEnough () {
		// A chase may start every second, but only one at a time.
		CarManager manager = QuietCity (traffic => {
			traffic.mSpawnRate = 120;
			traffic.maxChases = 1;
			traffic.minTimeBetweenChases = traffic.maxTimeBetweenChases = 1;
		});
		GameObject criminal = null;
		int most = 0, chases = 0;
		// Runs 90 seconds of frames; chases counts each time the first criminal found differs from
		// the last one seen.
		for (int i = 0; i < 90 / Engine.step; i++) {
			Engine.Frame ();
			GameObject[] criminals = GameObject.FindGameObjectsWithTag ("Criminal");
			most = System.Math.Max (most, criminals.Length);
			chases += criminals.Length > 0 && criminals [0] != criminal ? 1 : 0;
			criminal = criminals.Length > 0 ? criminals [0] : criminal;
		}
		Assert.Equal (1, most);
		Assert.True (chases >= 2);
		Engine.LoadLevel ("MegaCity");
		foreach (GameObject crossing in GameObject.FindGameObjectsWithTag ("Intersection")) {
			// &= keeps every crossing that is not an exit as it is and clears the flag on every
			// exit except Exit 3,1.
			crossing.GetComponent<Intersection> ().mIsExitPoint &= crossing.name == "Exit 3,1";
		}
		manager = Find<CarManager> ("_CarManager");
		Engine.Frame ();
		Intersection exit = Find<Intersection> ("Exit 3,1");
		// The five-second wait makes the test fail instead of hang if starting the chase never
		// returns with only one exit.
		Assert.True (System.Threading.Tasks.Task.Run (() => manager.StartCoroutine (manager.SpawnPoliceChase (exit))).Wait (5000));
		Assert.Same (exit, Find<EnemyCar> ("Criminal(Clone)").m_destination);
	}

	[Fact]
	public void TheCityWarnsPastItsThresholdAndAgainOnceItHasCalmed () {
		QuietCity ();
		Engine.Run (2.1f);
		CityAnger anger = GameObject.FindGameObjectWithTag ("CityAnger").GetComponent<CityAnger> ();
		// With a threshold of 2, the warning sound comes with the third mob, not the second.
		anger.angryMobsNeededForWarning = 2;
		anger.AddAngryMob ();
		anger.AddAngryMob ();
		Assert.Equal (0, Count ("sound AngryCars"));
		anger.AddAngryMob ();
		Engine.Run (1.1f);
		anger.AddAngryMob ();
		// A fourth mob while still angry adds no second warning.
		Assert.Equal (1, Count ("sound AngryCars"));
		anger.AngryMobAppeased ();
		anger.AngryMobAppeased ();
		anger.AddAngryMob ();
		// Falling back only to 2 mobs and rising to 3 again does not rearm the warning.
		Assert.Equal (1, Count ("sound AngryCars"));
		anger.AngryMobAppeased ();
		anger.AngryMobAppeased ();
		anger.AngryMobAppeased ();
		anger.AddAngryMob ();
		anger.AddAngryMob ();
		anger.AddAngryMob ();
		// Falling to 0 mobs rearms it, so the climb back to 3 warns a second time.
		Assert.Equal (2, Count ("sound AngryCars"));
	}

	[Fact]
	public void GainsAreHeldToTheMaximumButMarkersAreNot () {
		QuietCity ();
		Rating rating = Find<Rating> ("Score");
		// A marker for the full maximum gain is spawned on top of the starting rating.
		rating.SpawnScore (Vector3.zero, true, rating.maxRating);
		Engine.Run (3.1f);
		// After 3.1 seconds the marker has been added in full, so the rating may exceed maxRating.
		Assert.Equal (rating.mStartRating + rating.maxRating, Rating ());
		rating.CarLeftRatingGain ();
		Engine.Frame ();
		// A later gain is held to maxRating, pulling the rating down to it.
		Assert.Equal (rating.maxRating, Rating ());
		rating.SpawnScore (Vector3.zero, false, -1);
		Engine.Run (3.1f);
		rating.CriminalCaptureRatingGain ();
		Engine.Frame ();
		// Even after a -1 marker, a capture gain still brings the rating back to exactly
		// maxRating.
		Assert.Equal (rating.maxRating, Rating ());
	}

	[Fact]
	public void RemovingAnIconTakesOnlyTheOneAtTheEventsLocation () {
		QuietCity ();
		UI ui = Find<UI> ("_UI");
		foreach (UIEventType type in new[] { UIEventType.BlockedIntersection, UIEventType.AngryCars }) {
			UIEvent added = new UIEvent ();
			added.type = type;
			foreach (float x in new[] { 1f, 2f }) {
				added.location = new Vector3 (x, 0, 0);
				ui.LogEvent (added);
			}
			// type + 1 is the next UIEventType in declaration order; it is logged at x = 2, the
			// last location set.
			added.type = type + 1;
			ui.LogEvent (added);
		}
		Engine.Frame ();
		// Only the icon at x = 1 remains, so the following event removed just the icon at its own
		// location.
		Assert.Equal (1, GameObject.Find ("Block Icon(Clone)").transform.position.x);
		Assert.Equal (1, GameObject.Find ("Anger Icon(Clone)").transform.position.x);
		Engine.Run (1);
		// The remaining icon is not removed by time alone within a second.
		Assert.NotNull (GameObject.Find ("Block Icon(Clone)"));
	}

	[Fact]
	public void TrafficStartsAtTheCrossingsThenEntersAtExitsAfterTheIntroductionUpToTheMaximum () {
		Play ("MegaCity");
		// Starting play fills the city up to maxCars at once.
		Assert.Equal (Find<CarManager> ("_CarManager").maxCars, GameObject.FindGameObjectsWithTag ("Car").Length);
		CarManager manager = QuietCity (traffic => {
			traffic.mSpawnRate = 60;
			traffic.maxCars = 2;
		});
		// For the first 1.9 seconds no car enters; within the next 1.5 one must appear.
		Engine.Run (1.9f);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Car"));
		RunUntil (() => GameObject.FindGameObjectWithTag ("Car") != null, 1.5f);
		Vector3 entry = GameObject.FindGameObjectWithTag ("Car").transform.position;
		// The first car must start exactly at the position of an exit point's crossing.
		Assert.Contains (GameObject.FindGameObjectsWithTag ("Intersection"), c => c.GetComponent<Intersection> ().mIsExitPoint && c.transform.position == entry);
		int most = 0;
		// 600 frames must see the car count reach maxCars of 2 but never pass it.
		for (int i = 0; i < 600; i++) {
			Engine.Frame ();
			most = System.Math.Max (most, GameObject.FindGameObjectsWithTag ("Car").Length);
		}
		Assert.Equal (manager.maxCars, most);
	}
}
