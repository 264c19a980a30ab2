// A small stand-in for NGUI, written for this project so the game builds and runs on plain .NET without Unity.
using UnityEngine;

public static class NGUITools
{
	// Clones prefab under parent with an identity local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Transform t = go.transform;
		if (parent != null)
		{
			t.parent = parent.transform;
			go.layer = parent.layer;
		}
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	// Unparents a GameObject at once, so it leaves its parent's children before it is destroyed.
	public static void Destroy(UnityEngine.Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		UnityEngine.Object.Destroy(obj);
	}
}
