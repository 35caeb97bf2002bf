using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the start's levels on the engine stand-in, from a known seed and with the devices at
/// rest, and keeps what the game prints.
/// </summary>
public abstract class Playing : IDisposable {
	readonly TextWriter mConsole = Console.Out;
	readonly StringWriter mOutput = new StringWriter ();

	protected Playing () {
		Levels.Register ();
		UnityEngine.Random.seed = 7;
		Time.timeScale = 1;
		Engine.MoveMouse (Screen.width / 2, Screen.height / 2);
		foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse ScrollWheel" }) {
			Engine.SetAxis (axis, 0);
		}
		Console.SetOut (mOutput);
	}

	public void Dispose () {
		Console.SetOut (mConsole);
	}

	protected string Output { get { return mOutput.ToString (); } }

	protected static void Play (string level, params string[] commands) {
		Player.Play (level, new StringReader (string.Join ("\n", commands)));
	}

	/// <summary>
	/// The city with no traffic or chases of its own, its first frame run, for a test to bring its own;
	/// adjust, if given, changes the manager before that frame.
	/// </summary>
	protected static CarManager QuietCity (Action<CarManager> adjust = null) {
		Engine.LoadLevel ("MegaCity");
		CarManager manager = Find<CarManager> ("_CarManager");
		manager.minCarsToSpawnAtStartPerIntersection = manager.maxCarsToSpawnAtStartPerIntersection = 0;
		manager.mSpawnRate = 0;
		manager.minTimeBetweenChases = manager.maxTimeBetweenChases = 1e6f;
		Find<SoundManager> ("_SoundManager").percentForVoiceOver = 100;
		adjust?.Invoke (manager);
		Engine.Frame ();
		return manager;
	}

	protected static T Find<T> (string name) where T : Component {
		return GameObject.Find (name).GetComponent<T> ();
	}

	protected static Vector3 OnScreen (string name) {
		return Camera.main.WorldToScreenPoint (GameObject.Find (name).transform.position);
	}

	protected static void ClickOn (string name) {
		Vector3 point = OnScreen (name);
		Engine.Click (point.x, point.y);
	}

	/// <summary>
	/// The rating as the top bar showed it in the last frame.
	/// </summary>
	protected static int Rating () {
		int at = Engine.mGUI.FindIndex (d => d.StartsWith ("label \"Mayor Rating: \""));
		return int.Parse (Engine.mGUI [at + 1].Split ('"') [1]);
	}

	protected int Count (string text) {
		return Output.Split (text).Length - 1;
	}

	protected static void RunUntil (Func<bool> done, float seconds) {
		for (int i = 0; i < seconds / Engine.step && !done (); i++) {
			Engine.Frame ();
		}
		Assert.True (done ());
	}
}
