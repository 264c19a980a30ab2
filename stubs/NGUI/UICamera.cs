// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
// Touch hit-testing: the UI root sits at the screen centre and one unit is one pixel.
using UnityEngine;

public static class UICamera
{
	// True when an active, visible widget that has a Collider covers the screen point.
	public static bool Raycast(Vector3 screenPos)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
		{
			UIWidget w = o as UIWidget;
			if (w == null || !w.gameObject.activeInHierarchy || w.GetComponent<Collider>() == null || FinalAlpha(w) <= 0f)
			{
				continue;
			}
			Vector3 p = w.transform.position;
			if (System.Math.Abs(screenPos.x - (Screen.width * 0.5f + p.x)) <= w.width * 0.5f
				&& System.Math.Abs(screenPos.y - (Screen.height * 0.5f + p.y)) <= w.height * 0.5f)
			{
				return true;
			}
		}
		return false;
	}

	// The alpha as drawn: the widget's own times that of the widgets and panels it sits in.
	static float FinalAlpha(UIWidget w)
	{
		float a = w.alpha;
		for (Transform t = w.transform; t != null && a > 0f; t = t.parent)
		{
			UIWidget outer = t.GetComponent<UIWidget>();
			UIPanel panel = t.GetComponent<UIPanel>();
			a *= (outer != null && outer != w ? outer.alpha : 1f) * (panel != null ? panel.alpha : 1f);
		}
		return a;
	}
}
