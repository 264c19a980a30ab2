/*
 * Small helpers: a frame-scaled blend factor capped at 1, the signed turn between two angles
 * within -180..180, an int max, and a UICamera.Raycast check for a screen position.
 */
using UnityEngine;

public static class Utils
{
	public static float TimeLinearScale(float rate)
	{
		return Mathf.Min(rate * Time.deltaTime, 1f);
	}

	public static float shortestAngle(float from, float to)
	{
		// From 350 to 10, the C# remainder gives -340, which is then lifted to 20.
		float angle = (to - from) % 360f;
		if (angle > 180f)
		{
			angle -= 360f;
		}
		else if (angle < -180f)
		{
			angle += 360f;
		}
		return angle;
	}

	public static int Max(int a, int b)
	{
		return a > b ? a : b;
	}

	public static bool IsTouchOnGUI(Vector2 position)
	{
		return UICamera.Raycast(position);
	}
}
