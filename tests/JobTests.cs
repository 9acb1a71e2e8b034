/*
 * Each test starts a scene through Game, which points console output at a fresh writer so that
 * Count sees only this test's sound and score lines. The test then feeds typed lines, either
 * button names or "wait N" to let N seconds pass, and asserts on the scene objects and the counted
 * output. Engine state such as Properties persists between tests, so tests set or wait for the
 * state they check instead of assuming a clean start.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each job of shared/jobs.md, in its order.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Single throws unless exactly one IntroManager exists, so this also checks that the menu
	/// scene holds one.
	/// </summary>
	static IntroManager Intro => Object.FindObjectsOfType<IntroManager> ().Single ();

	[Fact]
	public void AnyKeyButCPlaysTheIntroOnceAndLoadsTheMatch ()
	{
		Start (Constants.MENU_SCENE);
		// The second Space must not restart the intro: the gong sound below is counted once.
		Type ("Space", "Space");
		Assert.False (Intro.startGame.activeSelf || Intro.credits.activeSelf);
		Assert.Equal (1, Count ("Sound: gong"));
		// After 1.1 s, boo is showing but chi is not yet.
		Type ("wait 1.1");
		Assert.True (Intro.boo.activeSelf && !Intro.chi.activeSelf);
		Assert.Equal (1, Count ("Sound: booChi"));
		Type ("wait 0.6");
		Assert.True (Intro.chi.activeSelf);
		// At 1.7 s the menu scene is still loaded; the match loads only after the further 1.5 s,
		// at 3.2 s.
		Assert.Equal (Constants.MENU_SCENE, Engine.Scene);
		Type ("wait 1.5");
		Assert.Equal (Constants.GAME_SCENE, Engine.Scene);
	}

	[Fact]
	public void CLoadsTheCredits ()
	{
		Start (Constants.MENU_SCENE);
		Type ("C");
		Assert.Equal (Constants.CREDITS_SCENE, Engine.Scene);
	}

	[Fact]
	public void TitleCameraSweepsInAndTurnsBack ()
	{
		Start (Constants.MENU_SCENE);
		Transform camera = Intro.cameraZoom.transform;
		Type ("wait 5.1");
		// A quarter of the way from (0, 5, -10) toward master + (0, 1, -3) = (0, 1, 7), and of -30 degrees.
		Assert.InRange (camera.position.z, -5.9f, -5.6f);
		Assert.InRange (camera.eulerAngles.x, -7.6f, -7.3f);
		// After another 5 s, at 10.1 s in total, the angle is back near zero and z has only
		// reached -7 to -6.5, so the camera has turned back.
		Type ("wait 5");
		Assert.InRange (camera.position.z, -7f, -6.5f);
		Assert.InRange (camera.eulerAngles.x, -0.2f, 0.2f);
	}

	[Fact]
	public void MatchCreatesThePlayersWhoVanishInSmoke ()
	{
		// Cleared first, so the assert below proves that starting the match sets it and that it is
		// not left over from another test.
		Properties.playTime = false;
		Start (Constants.GAME_SCENE);
		Type ("");
		Assert.True (Properties.playTime);
		Assert.Single (GameObject.FindGameObjectsWithTag (Constants.GONG_TAG));
		foreach (int p in new[] { 0, 1 }) {
			PlayerMovement player = Player (p);
			Assert.Equal (Scenes.SpawnPoints[p], player.transform.position);
			Assert.Equal ("Ninja" + p, player.body.GetComponent<Renderer> ().material.name);
			Assert.Equal ("Ninja" + p, player.head.GetComponent<Renderer> ().materials[1].name);
			Assert.Equal (player.colors[p], player.mark.startColor);
			Assert.True (player.Model.activeSelf);
		}
		// The two players must not share one material instance, or colouring one would colour
		// both.
		Assert.NotEqual (Player (0).body.GetComponent<Renderer> ().material, Player (1).body.GetComponent<Renderer> ().material);
		// After 0.6 s both models are hidden, with one smoke sound for each player.
		Type ("wait 0.6");
		Assert.False (Player (0).Model.activeSelf || Player (1).Model.activeSelf);
		Assert.True (Player (1).smoke.isPlaying);
		Assert.Equal (2, Count ("Sound: smoke"));
	}

	[Fact]
	public void StepMovesOneTileAndAWallPutsThePlayerBack ()
	{
		StartMatch ();
		// The second press comes during the step and is ignored.
		Type ("keyboardRight1", "keyboardRight1", "wait 0.3");
		// Exactly one tile in +x despite two presses, and one step sound.
		Assert.Equal (new Vector3 (8, 1, -1), Player (1).transform.position);
		Assert.Equal (180, Player (1).transform.eulerAngles.y);
		Assert.True (Player (1).GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_RUN));
		Assert.Equal (1, Count ("Sound: step"));
		Type ("wait 0.3");
		// The run flag clears once the step is over.
		Assert.False (Player (1).GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_RUN));
		// A d-pad axis value of -1 on the vertical moves down like a key does, and the player
		// turns to -90.
		Step ("dPadVertical1=-1");
		Assert.Equal (new Vector3 (8, 1, -2), Player (1).transform.position);
		Assert.Equal (-90, Player (1).transform.eulerAngles.y);
		Step ("keyboardUp0");
		// Up is blocked by a wall, so player 0 ends back on the tile it started from.
		Assert.Equal (new Vector3 (2, 1, -1), Player (0).transform.position);
	}

	[Fact]
	public void RevealShowsThePlayerAndItsMarkForAWhile ()
	{
		StartMatch ();
		// Only player 0 is revealed; one second later it is hidden again.
		Type ("JoystickShow0");
		Assert.True (Player (0).Model.activeSelf && Player (0).mark.isPlaying);
		Assert.False (Player (1).Model.activeSelf);
		Type ("wait 1");
		Assert.False (Player (0).Model.activeSelf);
	}

	[Fact]
	public void GongStrikeKillsNearbyRivalsOnceAndMovesTheGong ()
	{
		StartMatch ();
		// Taken before the strike, because the shown gong moves afterwards.
		GongTile gong = ShownGong;
		// Player 1 steps toward the gong so that it is in reach of the wave.
		Step ("keyboardLeft1");
		StrikeGong ();
		Assert.True (gong.GetComponentInChildren<ParticleSystem> ().isPlaying);
		Assert.Equal (1, Count ("Sound: gong"));
		Assert.True (Player (0).Model.activeSelf && Player (0).GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_GONG));
		// The grass shader's wave slot 0 is centred on the struck gong.
		Assert.Equal (gong.transform.position, GrassMaterial.GetVector ("_WaveCenter0"));
		Type ("wait 0.5");
		Assert.Equal (gong.Limit, gong.col.radius);
		Assert.False (Player (0).Model.activeSelf);
		// Player 1 stands in the grown wave too, but is scored once.
		Assert.Equal (1, Count ("Player 0 killed player 1. Scores: 1, 0"));
		Assert.Equal (1, Count ("Player 0 killed"));
		// By 3 s the collider has shrunk to zero and the strikers are cleared, so the gong can be
		// struck again. There is still only one gong: it moved rather than being copied.
		Type ("wait 2.5");
		Assert.Equal (0, gong.col.radius);
		Assert.Empty (gong.alreadyStartedBy);
		Assert.Single (GameObject.FindGameObjectsWithTag (Constants.GONG_TAG));
	}

	[Fact]
	public void RivalWalkingIntoTheWaveDiesButNotTheStriker ()
	{
		StartMatch ();
		StrikeGong ();
		Type ("wait 0.5");
		// Player 1 stayed at its spawn point, out of reach when the gong was struck.
		Assert.False (Player (1).isDead);
		// Walking into the grown wave kills it afterwards. The striker stands inside the wave but
		// does not die.
		Step ("keyboardLeft1");
		Assert.True (Player (1).isDead);
		Assert.False (Player (0).isDead);
		Assert.Equal (1, Count ("Player 0 killed player 1. Scores: 1, 0"));
	}

	[Fact]
	public void DeadPlayerShowsThenReturnsToItsSpawnPoint ()
	{
		StartMatch ();
		Step ("keyboardLeft1");
		StrikeGong ();
		PlayerMovement player = Player (1);
		Assert.True (player.isDead && player.Model.activeSelf);
		Assert.True (player.GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_DEAD));
		Assert.Equal (Vector3.zero, player.rb.velocity);
		// The arena dropping a dead player costs no point.
		player.DieByFall ();
		Assert.Equal (0, Count ("Player 1 fell"));
		// A dead player's input is ignored, so it stays on the tile where it died.
		Step ("keyboardRight1");
		Assert.Equal (new Vector3 (6, 1, -1), player.transform.position);
		// Half a second later it is back at its spawn point, hidden and alive.
		Type ("wait 0.5");
		Assert.Equal (Scenes.SpawnPoints[1], player.transform.position);
		Assert.False (player.isDead || player.Model.activeSelf);
		Assert.False (player.GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_DEAD));
		// Once respawned, its controls work again.
		Step ("keyboardRight1");
		Assert.Equal (new Vector3 (8, 1, -1), player.transform.position);
	}

	[Fact]
	public void ArenaTileSinksDropsItsPlayersAndComesBackWithAGong ()
	{
		StartMatch ();
		// The first roll after this seed removes the first area, zone 0, where player 0 stands.
		Random.InitState (14);
		GameObject area = GameObject.FindGameObjectsWithTag (Constants.AREA_TAG)[0];
		// By 19.5 s the rumble has played and the chosen area is sinking below y = 0.
		Type ("wait 19.5");
		Assert.Equal (1, Count ("Sound: rumble"));
		Assert.True (area.transform.position.y < 0);
		Type ("wait 1");
		// One second later player 0 has fallen, and a fall costs it a point.
		Assert.True (Player (0).isDead && Player (0).GetComponentInChildren<Animator> ().GetBool (Constants.ANIM_FALL));
		Assert.False (Player (1).isDead);
		Assert.Equal (1, Count ("Player 0 fell. Scores: -1, 0"));
		Type ("wait 1");
		// Unity's == reports a destroyed object as null.
		Assert.True (area == null);
		Assert.Equal (1, Count ("Sound: unrumble"));
		GameObject[] areas = GameObject.FindGameObjectsWithTag (Constants.AREA_TAG);
		// The sunk area is replaced, so there are six again, and the new zone-0 area carries the
		// gong as a child.
		Assert.Equal (6, areas.Length);
		GameObject gong = GameObject.FindGameObjectsWithTag (Constants.GONG_TAG).Single ();
		Assert.Equal (areas.Single (a => a.GetArea () == 0).transform, gong.transform.parent);
	}

	[Fact]
	public void TouchedPigWalksToB ()
	{
		StartMatch ();
		PigBehaviour pig = Find<PigBehaviour> (Constants.PIG_TAG);
		Step ("keyboardRight0");
		// Touching the pig starts it toward B, facing -90. By 0.6 s it stands at B and the
		// player's velocity has been zeroed.
		Assert.True (pig.pigIsMoving);
		Assert.Equal (-90, pig.transform.eulerAngles.y);
		Type ("wait 0.3");
		Assert.Equal (new Vector3 (3, 1, -3), pig.transform.position);
		Assert.False (pig.inA);
		Assert.Equal (Vector3.zero, Player (0).rb.velocity);
	}

	[Fact]
	public void GrassSwaysAndTurnsCyanThenGreen ()
	{
		StartMatch ();
		// Player 0 steps onto grass, which sets Moving, plays one rustle and turns the material
		// cyan.
		Step ("keyboardDown0");
		Animator grass = Find<Animator> (Constants.GRASS_TAG);
		Assert.True (grass.GetBool ("Moving"));
		Assert.Equal (1, Count ("Sound: rustle"));
		Assert.Equal (Color.cyan, GrassMaterial.color);
		Type ("wait 0.4");
		Assert.False (grass.GetBool ("Moving"));
		// Moving clears within 0.4 s, and the next step turns the material green.
		Step ("keyboardDown0");
		Assert.Equal (Color.green, GrassMaterial.color);
	}

	[Fact]
	public void WaterSplashes ()
	{
		StartMatch ();
		Step ("keyboardLeft0");
		Assert.True (GameObject.FindGameObjectWithTag (Constants.WATER_TAG).GetComponentInChildren<ParticleSystem> ().isPlaying);
		Assert.Equal (1, Count ("Sound: splash"));
	}

	[Fact]
	public void ShaderWaveSetsEveryRendererAsItTravels ()
	{
		Start (Constants.GAME_SCENE);
		WaveRuntimeConfig started = null;
		// Captures the runtime passed to OnWaveStart so it can be compared with the one SpawnWave
		// returns.
		WaveManager.Instance.OnWaveStart += (config, runtime) => started = runtime;
		var wave = new WaveConfig {
			Position = new Vector3 (4, 1, -3), MaxDistance = 2, MinWaveSpeed = 2, MaxWaveSpeed = 2,
			MinWaveSize = 1, MaxWaveSize = 3, MinWaveStrength = 1, MaxWaveStrength = 0, WaveSound = new AudioClip { name = "boom" }
		};
		WaveRuntimeConfig runtime = WaveManager.Instance.SpawnWave (wave);
		Assert.Same (runtime, started);
		Assert.Equal (1, Count ("Sound: boom"));
		// At 0.5 s the wave has travelled 2 × 0.5 = 1, half of MaxDistance 2. Halfway, strength
		// goes from 1 to 0.5 and size from 1 to 2.
		Type ("wait 0.5");
		Material material = GrassMaterial;
		// The shader properties are suffixed with the wave's runtime Id.
		string slot = runtime.Id.ToString ();
		Assert.InRange (material.GetFloat ("_WaveDistance" + slot), 0.9f, 1.1f);
		Assert.InRange (material.GetFloat ("_WaveStrength" + slot), 0.45f, 0.55f);
		Assert.InRange (material.GetFloat ("_WaveSize" + slot), 1.9f, 2.1f);
		Assert.Equal (wave.Position, material.GetVector ("_WaveCenter" + slot));
	}
}
