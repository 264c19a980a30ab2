/*
 * Base for GUI screens, holding the id GUIManager caches by and the UIPanel found on awake.
 */
using UnityEngine;
public abstract class GUINode : MonoBehaviour {
	private string m_id;
	public string IDNode {
		get { return this.m_id; }
		set { this.m_id = value; }
	}
	private UIPanel m_panel;
	public UIPanel Panel {
        get { return this.m_panel; }
	}
	
	protected void Awake() {
		this.m_panel = this.GetComponent<UIPanel>();
	}
}
