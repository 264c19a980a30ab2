/*
 * A consumable that, on collision, queues instant mosquito breeding at its own position and clears
 * the first-time flag of the mosquito-appearance event.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class AedesItem : ConsumableItem
{
	protected override void Start()
	{
		base.Start();
		
		m_vanishTimeOut = GameContext.Instance.MasterDataModel.AedesItemAliveTime;
	}

	protected override void OnCollision()
	{
		// Integer maths: while boosting, BoostingPower 150 gives 1 + 150 / 100 = 2, and any power
		// below 100 adds nothing.
		int enhance = 1;
		if (GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime > 0) {
			enhance += (enhance * GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower / 100);
		}

		GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed += enhance;
		GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreedPosition = transform.localPosition;
		GameContext.Instance.GamePlayModel.BreedingModel.IsInstantMosquitoBreedPositionRandom = false;
		
		if (Singleton<EventsModel>.Instance.AppearMosquito.IsFirstTime) {
			Singleton<EventsModel>.Instance.AppearMosquito.IsFirstTime = false;
		}
	}
}
