/*
 * Follows AttachedPosition's local position for TimeOut milliseconds, 2000 by default, then
 * destroys itself.
 */
using UnityEngine;

public class HealingEffect : MonoBehaviour {
	
	public Transform AttachedPosition;
	public int TimeOut = 2000;
	
	void Update() {
		TimeOut -= (int) (Time.deltaTime * 1000);
		if (TimeOut <= 0) {
			Destroy(gameObject);
		} else {
			transform.localPosition = AttachedPosition.localPosition;
		}
	}
}
