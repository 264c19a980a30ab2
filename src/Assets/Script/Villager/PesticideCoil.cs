/*
 * Counts down TimeOut milliseconds, damaging each aged minion and the player within the horizontal
 * coil range every frame, then destroys itself and clears its house's coil flag.
 */
using UnityEngine;

public class PesticideCoil : MonoBehaviour {
	
	public House OccupyingHouse;
	
	public int TimeOut = 10000;
	
	void Update () {
		TimeOut -= (int) (Time.deltaTime * 1000);
		if (TimeOut <= 0) {
			Destroy(gameObject);
			// Destroy takes effect at the end of the frame, so the house flag can still be cleared
			// after the call.
			if (OccupyingHouse != null) {
				OccupyingHouse.HasPesticideCoil = false;
			}
		} else {
			foreach (AedesMinion minion in GameContext.Instance.GamePlayModel.AedesMinions) {
				if (minion.Age > 0) {
					Vector3 distance = minion.transform.localPosition - transform.localPosition;
					distance.y = 0;
					// Damage is applied per frame, so at 60 frames per second a target in range
					// takes PesticideCoilDamage 60 times a second.
					if (distance.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrPesticideCoilRange) {
						minion.TakeHit(GameContext.Instance.MasterDataModel.PesticideCoilDamage);
					}
				}
			}
			if (GameContext.Instance.GamePlayModel.Player != null) {
				Vector3 distance = GameContext.Instance.GamePlayModel.Player.transform.localPosition - transform.localPosition;
				distance.y = 0;
				if (distance.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrPesticideCoilRange) {
					GameContext.Instance.GamePlayModel.PlayerModel.Life -= GameContext.Instance.MasterDataModel.PesticideCoilDamage;
				}
			}
		}
	}
}
