/*
 * Keeps an object alive for TimeOut seconds of frame time, then destroys it, and until then copies
 * AttachedPosition's local position each frame. AddChild instantiates a template under it and sets
 * what it follows.
 */
using UnityEngine;

public class ExpiringFollowingObject : MonoBehaviour {
	public float TimeOut;
	
	#region GameObject properties
	public Transform AttachedPosition;
	#endregion
	
	private float m_lifeTime;
	
	private void Update() {
		m_lifeTime += Time.deltaTime;
		if (m_lifeTime >= TimeOut) {
			enabled = false;
			Destroy(gameObject);
		} else if (AttachedPosition != null) {
			transform.localPosition = AttachedPosition.localPosition;
		}
	}
	
	public void AddChild(Object template, Transform attachedPosition) {
		GameObject obj = (GameObject) Instantiate(template);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		AttachedPosition = attachedPosition;
	}
	
	public void AddChild(string path, Transform attachedPosition) {
		AddChild(Resources.Load(path), attachedPosition);
	}
}
