/*
 * A collectible that counts down its lifetime and, when the time runs out, removes itself from the
 * game model's bounty list and destroys itself. Until then, each frame it measures its horizontal
 * distance to the player's scientist, or to the other scientist when no player scientist exists.
 * Within 1.5 units (squared distance under 2.25), it passes itself to that scientist's Collect.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AedesBountyItem : MonoBehaviour
{
	/// <summary>
	/// Milliseconds left before the item vanishes.
	/// </summary>
	private int m_timeOut;
	
	public int TimeOut {
		get {
			return m_timeOut;
		}
		set {
			m_timeOut = value;
		}
	}

	private void Awake()
	{
		m_timeOut = GameContext.Instance.MasterDataModel.AedesBountyItemTime;
	}
	
	private void Update()
	{
		m_timeOut -= (int) (Time.deltaTime * 1000f);
		if (m_timeOut <= 0) {
			GameContext.Instance.GamePlayModel.AedesBountyItems.Remove(this);
			GameObject.Destroy(gameObject);
			return;
		}

		Vector3 endPos = GameContext.Instance.GamePlayModel.PlayerScientist != null
			? GameContext.Instance.GamePlayModel.PlayerScientist.transform.localPosition
			: GameContext.Instance.GamePlayModel.Scientist.transform.localPosition;

		Vector3 distance = endPos - transform.localPosition;
		distance.y = 0;

		if (distance.sqrMagnitude < 2.25f)
		{
			if (GameContext.Instance.GamePlayModel.PlayerScientist != null) {
				GameContext.Instance.GamePlayModel.PlayerScientist.Collect(this);
			} else {
				GameContext.Instance.GamePlayModel.Scientist.Collect(this);
			}
		}
	}
}
