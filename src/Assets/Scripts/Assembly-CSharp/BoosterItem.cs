/*
 * Pickup that, when the player touches it, sets a boost power and duration on the player model,
 * and vanishes after the configured alive time.
 */
using UnityEngine;

public class BoosterItem : ConsumableItem
{
	public int Power;

	protected override void Start()
	{
		base.Start();
		m_vanishTimeOut = GameContext.Instance.MasterDataModel.BoosterAliveTime;
	}

	protected override void OnCollision()
	{
		GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower = Power;
		GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime = GameContext.Instance.MasterDataModel.BoosterEffectTime;
	}
}
