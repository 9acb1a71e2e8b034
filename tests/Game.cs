using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in's state is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example does: its scenes, and lines of typed input.
/// </summary>
static class Game
{
	static StringWriter output;

	public static void Start (string scene)
	{
		output = new StringWriter ();
		Console.SetOut (output);
		Program.Start (scene);
	}

	public static void Type (params string[] lines)
	{
		foreach (string line in lines)
			Program.Play (line);
	}

	/// <summary>
	/// The button's frame, then time for the step to land.
	/// </summary>
	public static void Step (string button) => Type (button, "wait 0.3");

	/// <summary>
	/// Starts the match and waits until the players have vanished in smoke.
	/// </summary>
	public static void StartMatch ()
	{
		Start (Constants.GAME_SCENE);
		Type ("wait 0.6");
	}

	/// <summary>
	/// Player 0 walks from its spawn point onto the gong that shows first, at (4, -3).
	/// </summary>
	public static void StrikeGong ()
	{
		foreach (string button in new[] { "keyboardDown0", "keyboardDown0", "keyboardRight0", "keyboardRight0" })
			Step (button);
	}

	public static int Count (string text) => output.ToString ().Split (text).Length - 1;
	public static PlayerMovement Player (int number) => Object.FindObjectsOfType<PlayerMovement> ().Single (p => p.Player == number);
	public static T Find<T> (string tag) where T : Component => GameObject.FindGameObjectWithTag (tag).GetComponent<T> ();
	public static GongTile ShownGong => Find<GongTile> (Constants.GONG_TAG);
	public static Material GrassMaterial => Find<Renderer> (Constants.GRASS_TAG).material;
}
