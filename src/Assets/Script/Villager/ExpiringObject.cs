/*
 * Destroys its object once TimeOut seconds of frame time have passed; AddChild places a copy of a
 * template or loaded resource at its origin.
 */
using UnityEngine;

public class ExpiringObject : MonoBehaviour {
	public float TimeOut;
	
	private float m_lifeTime;
	
	private void Update() {
		m_lifeTime += Time.deltaTime;
		if (m_lifeTime >= TimeOut) {
			enabled = false;
			Destroy(gameObject);
		}
	}
	
	public void AddChild(Object template) {
		GameObject obj = (GameObject) Instantiate(template);
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
	}
	
	public void AddChild(string path) {
		AddChild(Resources.Load(path));
	}
}
