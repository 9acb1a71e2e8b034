using UnityEngine;

/// <summary>
/// An arena tile: rumbles and sinks out of sight when the LevelManager removes it, and unrumbles
/// when it spawns.
/// </summary>
public class AreaBehaviour : MonoBehaviour {

	public float deleteTime = 2f;
	public float sinkDepth = 10f;

	/// <summary>
	/// Returns the delete time, after which the LevelManager destroys the tile.
	/// </summary>
	public float StartDelete () {
		Rumble ().PlayRumble ();
		iTween.MoveTo (gameObject, transform.position + Vector3.down * sinkDepth, deleteTime);
		return deleteTime;
	}

	public void StartSpawn () {
		Rumble ().PlayUnrumble ();
	}

	private RumbleClipManager Rumble () {
		return GameObject.FindGameObjectWithTag (Constants.SCENE_MANAGER_TAG).GetComponent<RumbleClipManager> ();
	}
}
