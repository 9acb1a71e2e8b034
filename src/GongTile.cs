/*
 * Each gong registers its area with the GameManager on Awake. A player's first strike since
 * ResetGong plays the child particles, spawns a wave at the gong and kills other players within 3
 * units. Three seconds later it asks the GameManager to activate a new gong, while Update grows
 * the collider radius toward Limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GongTile : MonoBehaviour {
	public SphereCollider col;
	public float Radius = 0f, Limit = 2F, Speed = .1f;
	public WaveConfig waveConfig;
	
	/// <summary>
	/// Players who struck since the last ResetGong; each can trigger the gong once.
	/// </summary>
	public List<int> alreadyStartedBy;
	public int startedByPlayer;

	GameObject sceneManager;

	private void Awake()
	{
		sceneManager = GameObject.FindGameObjectWithTag(Constants.SCENE_MANAGER_TAG);
		int area = gameObject.GetArea();
		sceneManager.GetComponent<GameManager>().RegisterNewGong(gameObject,area);
		startedByPlayer = -1;
	}

	// Use this for initialization
	void Start () {
		alreadyStartedBy = new List<int>();
	}
	
	// Update is called once per frame
	void Update () {
		// From a strike on, the wave collider grows up to Limit.
		if (alreadyStartedBy.Count > 0 && Radius < Limit)
		{
			// With Speed 0.1 and Limit 2, full size takes 20 frames.
			Radius = Mathf.Min(Radius + Speed, Limit);
			col.radius = Radius;
		}
	}

	public void ResetGong()
	{
		// An empty list also halts the growth in Update until the next strike.
		alreadyStartedBy.Clear();
		Radius = 0f;
		col.radius = Radius;
	}

	public bool TriggerWave(int player)
	{

		if (!alreadyStartedBy.Contains(player))
		{
			ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
			
			ps.Clear();
			ps.Play();

			startedByPlayer = player;
			alreadyStartedBy.Add(player);
			waveConfig.Position = transform.position;
			WaveManager.Instance.SpawnWave(waveConfig);

			GameObject[] allPlayers = GameObject.FindGameObjectsWithTag(Constants.CHARACTER_TAG);
			Vector3 tilePos = this.transform.position;
			
			foreach(GameObject playerObject in allPlayers)
			{
				var pm = playerObject.GetComponent<PlayerMovement>();
				if(pm.Player != player)
				{
					float dist = Mathf.Abs(Vector3.Distance(playerObject.transform.position, tilePos));

					// The striker is skipped above, so only other players die here.
					if (dist < 3)
					{
						pm.DieByPlayer(player);
					}	
				}
			}

			StartCoroutine(NewGongForTheWin());
			return true;
		}
		else
		{
			return false;
		}
	}

	IEnumerator NewGongForTheWin()
	{
		yield return new WaitForSeconds(3);
		sceneManager.GetComponent<GameManager>().ActivateNewGong();
	}
} //class GongTile : MonoBehaviour
