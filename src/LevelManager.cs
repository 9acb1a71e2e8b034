/*
 * Every deltaTime seconds, removes a random area and later replaces it with a random prefab from
 * areaTypes at the same position. RemoveArea takes the area out of _areas and asks it how long its
 * deletion lasts. Players standing in it are killed halfway through that time, and the area is
 * destroyed and respawned at the end.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {

	private Dictionary<int, AreaBehaviour> _areas;
	public GameObject[] areaTypes;
	public float deltaTime = 20f;

	// Use this for initialization
	void Start () {
		_areas = new Dictionary<int, AreaBehaviour> ();
		GameObject.FindGameObjectsWithTag (Constants.AREA_TAG).ToList ().ForEach (o => {
			// The dictionary is keyed by GetArea. Dictionary.Add throws if two tagged objects
			// share a key.
			_areas.Add(o.GetArea(), o.GetComponent<AreaBehaviour>() );
		});

		StartCoroutine (LevelLoop ());
	}

	IEnumerator LevelLoop() {
		while (true) {
			yield return new WaitForSeconds (deltaTime);
			RemoveArea ();
		}
	}

	private void RemoveArea() {
		var keys = _areas.Keys.ToList ();
		// This needs at least one area; with none, keys[0] throws.
		int roll = Random.Range (0, keys.Count);
		int areaToRemove = keys[roll];
		AreaBehaviour target = _areas [areaToRemove];
		_areas.Remove(areaToRemove);
		Vector3 position = target.transform.position;
		float timeToDestroy = target.StartDelete ();
		Destroy (target.gameObject, timeToDestroy);
		// If StartDelete returns 4, players fall at 2 s and the area is replaced at 4 s.
		StartCoroutine (KillPlayers (areaToRemove, timeToDestroy / 2f));
		StartCoroutine (RespawnArea (position, timeToDestroy));
	}

	private IEnumerator RespawnArea(Vector3 position, float delay) {
		yield return new WaitForSeconds (delay);
		_areas.Clear ();
		GameObject.FindGameObjectsWithTag (Constants.AREA_TAG).ToList ().ForEach (o => {
			_areas.Add(o.GetArea(), o.GetComponent<AreaBehaviour>() );
		});
		GameObject go = Instantiate (areaTypes [Random.Range (0, areaTypes.Count ())], position, Quaternion.identity);
		go.GetComponent<AreaBehaviour> ().StartSpawn ();
	}

	private IEnumerator KillPlayers(int position, float delay) {
		yield return new WaitForSeconds (delay);
		var players = GameObject.FindGameObjectsWithTag (Constants.CHARACTER_TAG).Where (o => o.GetArea() == position).ToList();
		players.ForEach (p => {
			p.GetComponent<PlayerMovement>().DieByFall();
		});
	}
	
}
