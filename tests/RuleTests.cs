/*
 * These tests pin down the boundary rules that the gameplay tests depend on: where area numbers
 * change, a gong ignoring a repeat strike, the pig refusing touches while it moves or cools down,
 * and the wave manager's fixed slot count and single instance.
 */
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// The rules and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// x below 7, from 7 up to 13, and 13 give columns 0, 1 and 2; z = -7 moves to the lower row, 3
	/// to 5. So 7 and -7 already count as the next area.
	/// </summary>
	[Theory]
	[InlineData (6.9f, -6.9f, 0)]
	[InlineData (7f, -6.9f, 1)]
	[InlineData (13f, -6.9f, 2)]
	[InlineData (6.9f, -7f, 3)]
	[InlineData (7f, -7f, 4)]
	[InlineData (13f, -7f, 5)]
	public void AreasSplitAtXSevenAndThirteenAndZMinusSeven (float x, float z, int area)
	{
		var gameObject = new GameObject ();
		gameObject.transform.position = new Vector3 (x, 1, z);
		Assert.Equal (area, gameObject.GetArea ());
	}

	[Fact]
	public void RepeatStrikeBySamePlayerDoesNothing ()
	{
		StartMatch ();
		// Placed beside the gong so that the first strike kills it.
		Player (1).transform.position = new Vector3 (5, 1, -3);
		GongTile gong = ShownGong;
		Assert.True (gong.TriggerWave (0));
		Assert.False (gong.TriggerWave (0));
		Assert.Equal (1, Count ("Player 0 killed"));
		Assert.Equal (1, Count ("Sound: wave"));
	}

	[Fact]
	public void PigIgnoresTouchesWhileMovingOrCoolingThenWalksBackToA ()
	{
		StartMatch ();
		PigBehaviour pig = Find<PigBehaviour> (Constants.PIG_TAG);
		pig.TriggerPig ();
		Type ("wait 0.2");
		// Ignored: the pig is still moving.
		pig.TriggerPig ();
		Type ("wait 0.5");
		Assert.Equal (new Vector3 (3, 1, -3), pig.transform.position);
		// Ignored during the cool-down; at 4.7 s a touch works again, and the pig walks back to A,
		// facing 90.
		pig.TriggerPig ();
		Type ("wait 0.5");
		Assert.Equal (new Vector3 (3, 1, -3), pig.transform.position);
		Type ("wait 3.5");
		pig.TriggerPig ();
		Type ("wait 0.5");
		Assert.Equal (new Vector3 (3, 1, -1), pig.transform.position);
		Assert.Equal (90, pig.transform.eulerAngles.y);
	}

	[Fact]
	public void WaveManagerRunsTenWavesFreesFinishedOnesAndStaysSingle ()
	{
		Start (Constants.GAME_SCENE);
		// With speed 2 and MaxDistance 1, each wave ends after 0.5 s.
		var wave = new WaveConfig { MaxDistance = 1, MinWaveSpeed = 2, MaxWaveSpeed = 2, MinWaveStrength = 1, MaxWaveStrength = 1 };
		for (int i = 0; i < 10; i++)
			Assert.NotNull (WaveManager.Instance.SpawnWave (wave));
		// All ten slots are taken, so an eleventh wave is refused with null.
		Assert.Null (WaveManager.Instance.SpawnWave (wave));
		Type ("");
		Assert.Equal (1, GrassMaterial.GetFloat ("_WaveStrength9"));
		// After 0.6 s the last wave has finished, its strength is zeroed, and its slot is free
		// again.
		Type ("wait 0.6");
		Assert.Equal (0, GrassMaterial.GetFloat ("_WaveStrength9"));
		Assert.NotNull (WaveManager.Instance.SpawnWave (wave));
		// A second WaveManager is rejected.
		Assert.Throws<UnityException> (() => new GameObject ().AddComponent<WaveManager> ());
	}
}
