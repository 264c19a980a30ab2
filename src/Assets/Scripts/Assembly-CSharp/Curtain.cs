/*
 * Timed object that, each frame until TimeOut milliseconds run out, slows every living mosquito
 * minion and the player within a horizontal squared range. On expiry it destroys itself and clears
 * the curtain flag on its house.
 */
using UnityEngine;

public class Curtain : MonoBehaviour
{
	public House OccupyingHouse;

	public int TimeOut = 10000;

	private void Update()
	{
		TimeOut -= (int)(Time.deltaTime * 1000f);
		if (TimeOut <= 0)
		{
			// Destroy takes effect at the end of the frame, so clearing the house flag afterwards
			// still runs.
			UnityEngine.Object.Destroy(gameObject);
			if (OccupyingHouse != null)
			{
				OccupyingHouse.HasCurtain = false;
			}
			return;
		}
		foreach (AedesMinion aedesMinion in GameContext.Instance.GamePlayModel.AedesMinions)
		{
			if (aedesMinion.Age > 0)
			{
				Vector3 distance = aedesMinion.transform.localPosition - transform.localPosition;
				distance.y = 0f;
				if (distance.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrCurtainRange)
				{
					aedesMinion.Ensnared();
				}
			}
		}
		if (GameContext.Instance.GamePlayModel.Player != null)
		{
			Vector3 distance = GameContext.Instance.GamePlayModel.Player.transform.localPosition - transform.localPosition;
			distance.y = 0f;
			if (distance.sqrMagnitude < GameContext.Instance.MasterDataModel.SqrCurtainRange)
			{
				GameContext.Instance.GamePlayModel.Player.Ensnared();
			}
		}
	}
}
