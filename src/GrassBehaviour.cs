using UnityEngine;

public class GrassBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    void OnTriggerEnter(Collider other)
    {
        print("Trigger");
        // Renderer.material clones the material, so only this grass turns cyan.
        gameObject.GetComponent<Renderer>().material.color = Color.cyan;
    }
} //class GrassBehaviour
