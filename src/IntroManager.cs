/*
 * Runs a title screen: the camera swings back and forth while it waits for a key, then a timed
 * reveal plays and the game scene loads. Start begins an endless chain of ZoomIn and ZoomOut
 * coroutines. Update loads the credits scene when C is pressed; any other key sets gameStarted and
 * starts the ShowBoo, ShowChi, StartGame chain.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour {
	public GameObject boo;
	public GameObject chi;
	public GameObject startGame;
	public GameObject credits;
	public GameObject booChi;
	public GameObject gongAudio;
	/// <summary>
	/// Once a key starts the sequence this is set, so Update ignores all later input, including C.
	/// </summary>
	private bool gameStarted;
	public GameObject master;
	public GameObject cameraZoom;
	private Vector3 cameraStartingPoint;
	private float toBoo = 1f;
	private float toChi = 0.6f;
	private float toStart = 1.5f;
	private float transitionTime = 20f;

	// Use this for initialization
	void Start () {
		gameStarted = false;
		cameraStartingPoint = cameraZoom.transform.position;
		StartCoroutine (ZoomIn (0.1f));
	}
	
	// Update is called once per frame
	void Update () {
		// C is checked first because it also counts for Input.anyKey.
		if (!gameStarted && Input.GetKeyDown(KeyCode.C)) {
			SceneManager.LoadScene(Constants.CREDITS_SCENE);
		}
		else if(!gameStarted && Input.anyKey) {
			gameStarted = true;
			startGame.SetActive (false);
			credits.SetActive (false);
			gongAudio.GetComponent<AudioSource> ().Play ();
			// Boo appears after 1 s, Chi 0.6 s later, and the game loads 1.5 s after that, 3.1 s
			// from the key press.
			StartCoroutine (ShowBoo());
		}	
	}

	IEnumerator ZoomIn (float waitTime) {
		yield return new WaitForSeconds (waitTime);
		// The target is 1 up and 3 back from master. ZoomOut's +30 pitch undoes the -30 here.
		Vector3 endPos = master.transform.position + new Vector3(0f, 1f, -3f);
		iTween.MoveTo (cameraZoom, endPos, transitionTime);
		iTween.RotateAdd(cameraZoom,new Vector3(-30, 0, 0), transitionTime);
		StartCoroutine(ZoomOut(5f));
	}

	IEnumerator ZoomOut (float waitTime) {
		yield return new WaitForSeconds (waitTime);
		iTween.MoveTo (cameraZoom, cameraStartingPoint, transitionTime);
		iTween.RotateAdd (cameraZoom, new Vector3 (30, 0, 0), transitionTime);
		StartCoroutine (ZoomIn (5f));
	}

	IEnumerator ShowBoo () {
		yield return new WaitForSeconds (toBoo);
		booChi.GetComponent<AudioSource> ().Play ();
		boo.SetActive (true);
		StartCoroutine (ShowChi ());
	}

	IEnumerator ShowChi() {
		yield return new WaitForSeconds (toChi);
		chi.SetActive (true);
		StartCoroutine (StartGame());
	}

	IEnumerator StartGame() {
		yield return new WaitForSeconds (toStart);
		SceneManager.LoadScene (Constants.GAME_SCENE);
	}
}
