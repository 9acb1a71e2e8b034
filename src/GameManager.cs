using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Runs the match on the SceneManager object: creates the players, keeps one gong showing at a
/// time and keeps the scores.
/// </summary>
public class GameManager : MonoBehaviour {

	public GameObject playerPrefab;
	public Transform[] spawnPoints;
	// Made here, not in Awake: gongs register in their own Awake, which may run first.
	private Dictionary<int, GameObject> _gongs = new Dictionary<int, GameObject> ();
	private GameObject[] _players;
	private int[] _scores;

	// Use this for initialization
	void Start () {
		_players = new GameObject[Properties.playerNumber];
		_scores = new int[Properties.playerNumber];
		for (int p = 0; p < Properties.playerNumber; p++) {
			_players[p] = Instantiate (playerPrefab, spawnPoints[p].position, Quaternion.identity);
			_players[p].GetComponent<PlayerMovement> ().AfterCreation (p);
		}
		Properties.playTime = true;
	}

	/// <summary>
	/// The gong becomes its zone's gong; it is hidden at once while another gong shows.
	/// </summary>
	public void RegisterNewGong (GameObject gong, int area) {
		if (ShownGong () != null) {
			gong.SetActive (false);
		}
		_gongs[area] = gong;
	}

	public void ActivateNewGong () {
		GameObject shown = ShownGong ();
		if (shown != null) {
			shown.GetComponent<GongTile> ().ResetGong ();
			shown.SetActive (false);
		}
		var existing = _gongs.Values.Where (g => g != null).ToList ();
		existing[Random.Range (0, existing.Count)].SetActive (true);
	}

	private GameObject ShownGong () {
		return _gongs.Values.FirstOrDefault (g => g != null && g.activeSelf);
	}

	public void UpdateScore (int killer, int victim) {
		_scores[killer]++;
		Debug.Log ("Player " + killer + " killed player " + victim + ". Scores: " + string.Join (", ", _scores));
	}

	public void LosePoint (int player) {
		_scores[player]--;
		Debug.Log ("Player " + player + " fell. Scores: " + string.Join (", ", _scores));
	}

	public void ResetPlayer (int player) {
		_players[player].transform.position = spawnPoints[player].position;
		_players[player].GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}
}
