// Starts the game as the engine would, from the title scene, and plays it from standard input: each
// line names what is pressed during one frame (keys, buttons, or axis=value), an empty line is a
// frame with nothing pressed, and "wait S" lets S seconds pass. After each line it prints what the
// screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main ()
	{
		Start (Constants.MENU_SCENE);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Play (line);
			Show ();
		}
	}

	public static void Start (string scene)
	{
		Engine.BuildScene = Scenes.Build;
		Engine.Load (scene);
	}

	public static void Play (string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "wait")
			for (int frame = (int) Math.Round (float.Parse (words[1], CultureInfo.InvariantCulture) / Time.deltaTime); frame > 0; frame--)
				Engine.Frame ();
		else
			Engine.Frame (words);
	}

	static string Shown (GameObject gameObject) => gameObject.name + (gameObject.activeSelf ? " shown" : " hidden");

	static void Show ()
	{
		Console.WriteLine ("Scene " + Engine.Scene);
		foreach (IntroManager intro in Object.FindObjectsOfType<IntroManager> ())
			Console.WriteLine (string.Join (", ", new[] { intro.startGame, intro.credits, intro.boo, intro.chi }.Select (Shown))
				+ "; camera at " + intro.cameraZoom.transform.position + " turned " + intro.cameraZoom.transform.eulerAngles);
		foreach (PlayerMovement player in Object.FindObjectsOfType<PlayerMovement> ())
			Console.WriteLine ("Player " + player.Player + " at " + player.transform.position + " facing " + player.transform.eulerAngles.y
				+ ", " + (player.Model.activeSelf ? "shown" : "hidden") + ", " + (player.isDead ? "dead" : "alive"));
		Print ("Gong shows at ", Constants.GONG_TAG, gong => gong.transform.position);
		Print ("Areas at ", Constants.AREA_TAG, area => area.transform.position);
		Print ("Pig at ", Constants.PIG_TAG, pig => pig.transform.position);
		Print ("Grass colour ", Constants.GRASS_TAG, grass => grass.GetComponent<Renderer> ().material.color);
	}

	static void Print (string label, string tag, Func<GameObject, object> value)
	{
		GameObject[] found = GameObject.FindGameObjectsWithTag (tag);
		if (found.Length > 0)
			Console.WriteLine (label + string.Join (" ", found.Select (value)));
	}
}
