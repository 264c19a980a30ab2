/*
 * Consumable that adds FlowerValue life to the player on collision, boosted while boosting lasts,
 * and marks the flower event satisfied.
 */
using UnityEngine;

public class Flower : ConsumableItem {

	protected override void Start () {
		base.Start();
		m_vanishTimeOut = GameContext.Instance.MasterDataModel.FlowerAliveTime;
	}
	
	protected override void OnCollision() {
		int value = GameContext.Instance.MasterDataModel.FlowerValue;
		if (GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime > 0) {
			// This uses integer math: value 10 with power 50 gives 10 + 500/100 = 15.
			value += value * GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower / 100;
		}
		GameContext.Instance.GamePlayModel.PlayerModel.AddLife(value);
		Singleton<EventsModel>.Instance.AppearFlower.IsSatisfied = true;
	}
}
