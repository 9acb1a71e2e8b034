/*
 * Sorts a GameObject into six areas by world X/Z: X splits at 7 and 13, areas 0–2 lie above z =
 * -7, 3–5 at or below.
 */
using UnityEngine;

public static class GameObjectExtension {

	public static int GetArea(this GameObject gameObject)
	{
		var posX = gameObject.transform.position.x;
		var posZ = gameObject.transform.position.z;
		if (posX < 7 && posZ > -7)
		{
			return 0;
		}
		else if (posX < 13 && posZ > -7)
		{
			return 1;
		}

		else if (posX >= 13 && posZ > -7)
		{
			return 2;
		}

		else if (posX < 7 && posZ <= -7)
		{
			return 3;
		}
		else if (posX < 13 && posZ <= -7)
		{
			return 4;
		}
		else if (posX >= 13 && posZ <= -7)
		{
			return 5;
		}

		// Only NaN coordinates reach this.
		return -1;

	}
}
