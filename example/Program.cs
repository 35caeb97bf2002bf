using UnityEngine;

/// <summary>
/// The start: hands the levels to the stand-in's player, which reads typed commands. The first
/// level is the one named on the command line, Title by default.
/// </summary>
public static class Program {

	public static void Main (string[] args) {
		Levels.Register ();
		Player.Play (args.Length > 0 ? args [0] : "Title", System.Console.In);
	}
}
