// Small working replacement for the iTween animation library, with only MoveTo and RotateAdd: each
// moves or turns its object evenly over the given seconds, frame by frame. A new tween of the same
// kind on an object takes over from the one that is running.
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool rotating;
	Vector3 from, change;
	float duration, elapsed;

	public static void MoveTo (GameObject target, Vector3 position, float time)
	{
		Begin (target, false, target.transform.position, position - target.transform.position, time);
	}

	public static void RotateAdd (GameObject target, Vector3 amount, float time)
	{
		Begin (target, true, target.transform.eulerAngles, amount, time);
	}

	static void Begin (GameObject target, bool rotating, Vector3 from, Vector3 change, float time)
	{
		foreach (iTween running in target.GetComponents<iTween> ())
			if (running.rotating == rotating)
				Destroy (running);
		iTween tween = target.AddComponent<iTween> ();
		tween.rotating = rotating;
		tween.from = from;
		tween.change = change;
		tween.duration = time;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		Vector3 now = from + change * Mathf.Min (elapsed / duration, 1f);
		if (rotating)
			transform.eulerAngles = now;
		else
			transform.position = now;
		if (elapsed >= duration)
			Destroy (this);
	}
}
