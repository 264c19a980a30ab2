using UnityEngine;

/// <summary>
/// GUIManager.Show finds this component by the name "LoadingGUI", so the class name must match the
/// enum member.
/// </summary>
public class LoadingGUI : GUINode {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
