// The example's own scene builder: it does the editor's part, placing the objects, prefabs and
// inspector values that the scripts expect, with blank placeholder art and sounds (named clips and
// materials, no files). It does none of the scripts' work.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	public static readonly Vector3[] SpawnPoints = { new Vector3 (2, 1, -1), new Vector3 (7, 1, -1), new Vector3 (2, 1, -12), new Vector3 (17, 1, -12) };

	public static void Build (string scene)
	{
		// Any other scene name places nothing, so the engine is left with an empty scene.
		if (scene == Constants.MENU_SCENE)
			Title ();
		else if (scene == Constants.GAME_SCENE)
			Match ();
	}

	static GameObject Make (string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		// The tag must be set here because the stub's GameObject defaults to "Untagged" and
		// FindGameObjectsWithTag matches the tag exactly.
		var gameObject = new GameObject (name) { tag = tag };
		gameObject.transform.position = position;
		// Parenting comes after the position is set, and the parent setter does not move the
		// child. A child therefore keeps the world position it was given, such as a gong placed
		// one unit above its tile.
		if (parent != null)
			gameObject.transform.parent = parent;
		return gameObject;
	}

	/// <summary>
	/// A clip has only a name and no audio data; the stub's AudioSource prints that name when the
	/// clip is played.
	/// </summary>
	static AudioClip Clip (string name) => new AudioClip { name = name };

	static GameObject Sound (GameObject gameObject, string clip)
	{
		gameObject.AddComponent<AudioSource> ().clip = Clip (clip);
		return gameObject;
	}

	static void Title ()
	{
		// Load runs Build with Awake held back. That means every inspector field below is set
		// before IntroManager's Awake runs, once the whole scene has been placed.
		var intro = Make ("Intro", Vector3.zero).AddComponent<IntroManager> ();
		intro.boo = Make ("boo", Vector3.zero);
		intro.chi = Make ("chi", Vector3.zero);
		// Both start hidden; Program's Show reports them as "boo hidden, chi hidden" until a
		// script shows them.
		intro.boo.SetActive (false);
		intro.chi.SetActive (false);
		intro.startGame = Make ("startGame", Vector3.zero);
		intro.credits = Make ("credits", Vector3.zero);
		intro.booChi = Sound (Make ("booChi", Vector3.zero), "booChi");
		intro.gongAudio = Sound (Make ("gongAudio", Vector3.zero), "gong");
		intro.master = Make ("master", new Vector3 (0, 0, 10));
		intro.cameraZoom = Make ("Camera", new Vector3 (0, 5, -10));
	}

	static void Match ()
	{
		// AreaBehaviour finds its RumbleClipManager through this tag, so the match's manager
		// components must all sit on this one object.
		var manager = Make ("GameFinal", Vector3.zero, tag: Constants.SCENE_MANAGER_TAG);
		manager.AddComponent<AudioSource> ();
		var game = manager.AddComponent<GameManager> ();
		var level = manager.AddComponent<LevelManager> ();
		manager.AddComponent<WaveManager> ();
		var rumble = manager.AddComponent<RumbleClipManager> ();
		rumble.rumble = Clip ("rumble");
		rumble.unrumble = Clip ("unrumble");
		// GameManager.Start instantiates this prefab once per player, giving each copy its own
		// components.
		game.playerPrefab = Player ();
		// Only the transforms are used, and GameManager indexes them by player number.
		game.spawnPoints = SpawnPoints.Select (p => Make ("Spawn", p).transform).ToArray ();
		// Both tile types are taken out of the scene. They are neither found by tag nor updated
		// until something instantiates them.
		level.areaTypes = new[] { Engine.Prefab (Area ("Stone", Vector3.zero)), Engine.Prefab (Area ("Sand", Vector3.zero)) };
		// One tile in each zone that GameObjectExtension.GetArea tells apart.
		foreach (int z in new[] { -3, -10 })
			foreach (int x in new[] { 4, 10, 16 })
				Area ("Area", new Vector3 (x, 0, z));
		// 20 wall blocks along each of z = 0 and z = -13.
		for (int x = 0; x < 20; x++) {
			Wall (x, 0);
			Wall (x, -13);
		}
		// z runs -12 to -1, leaving out the corners already placed above. That gives 64 blocks in
		// all, enclosing x 1 to 18 and z -12 to -1, where every spawn point and tile lies.
		for (int z = -12; z < 0; z++) {
			Wall (0, z);
			Wall (19, z);
		}

		// The pig sits at (3, 1, -1), one unit from the first spawn point at (2, 1, -1). Its unit
		// box and the player's 0.4 radius reach only 0.9 of that distance, so the two do not touch
		// at the start.
		var pig = Make ("Pig", new Vector3 (3, 1, -1), tag: Constants.PIG_TAG);
		pig.AddComponent<Rigidbody> ();
		// A solid collider beside a trigger one: the stub sends OnCollision for pairs where
		// neither collider is a trigger, and OnTrigger otherwise.
		pig.AddComponent<Collider> ();
		pig.AddComponent<Collider> ().isTrigger = true;
		pig.AddComponent<PigBehaviour> ().AtoB = new[] { Vector3.back, Vector3.back };

		var grass = Sound (Make ("Grass", new Vector3 (2, 1, -2), tag: Constants.GRASS_TAG), "rustle");
		grass.AddComponent<Collider> ().isTrigger = true;
		grass.AddComponent<Animator> ();
		// Program prints this renderer's material colour as "Grass colour".
		grass.AddComponent<Renderer> ();
		grass.AddComponent<GrassBehaviour> ();

		var water = Sound (Make ("Water", new Vector3 (1, 1, -1), tag: Constants.WATER_TAG), "splash");
		water.AddComponent<Collider> ().isTrigger = true;
		// The splash is parented so that it moves with the water.
		Make ("Splash", water.transform.position, water.transform).AddComponent<ParticleSystem> ();
	}

	static void Wall (int x, int z)
	{
		// Walls have no Rigidbody, so the stub checks them only against moving objects, never
		// against each other.
		Make ("Wall", new Vector3 (x, 1, z), tag: Constants.WALL_TAG).AddComponent<Collider> ();
	}

	static GameObject Player ()
	{
		// Placed at (0, 1, 0). When the prefab is instantiated at (2, 1, -1), the root moves by
		// (2, 0, -1), and each child at (0, 1, 0) moves by the same amount.
		var player = Make ("Player", Vector3.up, tag: Constants.CHARACTER_TAG);
		player.AddComponent<Rigidbody> ();
		// Narrower than a tile, so that a step's overshoot before it snaps back touches no next tile.
		player.AddComponent<SphereCollider> ().radius = 0.4f;
		player.AddComponent<AudioSource> ();
		var movement = player.AddComponent<PlayerMovement> ();
		Make ("Rig", Vector3.up, player.transform).AddComponent<Animator> ();
		movement.Model = Make ("Model", Vector3.up, player.transform);
		movement.body = Make ("Body", Vector3.up, movement.Model.transform);
		movement.body.AddComponent<Renderer> ();
		movement.head = Make ("Head", Vector3.up, movement.Model.transform);
		movement.head.AddComponent<Renderer> ().materials = new[] { new Material ("Skin"), new Material ("Band") };
		movement.smoke = Make ("Smoke", Vector3.up, player.transform).AddComponent<ParticleSystem> ();
		movement.mark = Make ("Mark", Vector3.up, player.transform).AddComponent<ParticleSystem> ();
		movement.smokeClip = Clip ("smoke");
		movement.steps = new[] { Clip ("step0"), Clip ("step1") };
		movement.material0 = new Material ("Ninja0");
		movement.material1 = new Material ("Ninja1");
		movement.material2 = new Material ("Ninja2");
		movement.material3 = new Material ("Ninja3");
		movement.colors = new[] { Color.red, Color.blue, Color.green, Color.cyan };
		// This template leaves the scene, so it never shows in Program's output and receives no
		// frames.
		return Engine.Prefab (player);
	}

	/// <summary>
	/// An arena tile holding a gong, whose Wave child is the gong's growing collider.
	/// </summary>
	static GameObject Area (string name, Vector3 position)
	{
		var area = Make (name, position, tag: Constants.AREA_TAG);
		area.AddComponent<AreaBehaviour> ();
		// The gong is a child of its tile, so it moves with the tile when the tile's position
		// changes.
		var gong = Sound (Make ("Gong", position + Vector3.up, area.transform, Constants.GONG_TAG), "gong");
		gong.AddComponent<Collider> ().isTrigger = true;
		Make ("Sparks", gong.transform.position, gong.transform).AddComponent<ParticleSystem> ();
		var tile = gong.AddComponent<GongTile> ();
		// The wave collider's radius starts at 0. In the stub's physics it then overlaps only
		// objects whose own box reaches the gong's centre.
		tile.col = Make ("Wave", gong.transform.position, gong.transform, Constants.WAVE_TAG).AddComponent<SphereCollider> ();
		tile.col.isTrigger = true;
		tile.waveConfig = new WaveConfig {
			MaxDistance = 10, MinWaveSpeed = 8, MaxWaveSpeed = 4, MinWaveSize = 1, MaxWaveSize = 2,
			MinWaveStrength = 1, MaxWaveStrength = 0, WaveColor = Color.cyan, WaveSound = Clip ("wave")
		};
		return area;
	}
}
