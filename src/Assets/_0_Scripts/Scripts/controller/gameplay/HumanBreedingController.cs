/*
 * Spawns villagers and male Aedes mosquitoes into SceneContent each time UpdateBreeding is called,
 * draining the pending counts held in the shared breeding model and zeroing them afterwards.
 * Villagers are capped at 50. Mosquitoes come from a countdown that runs faster the more minions
 * exist and are capped by master data. Every InfectedAedesBreedRate-th mosquito bred gets a random
 * infection bit.
 */
using UnityEngine;
using System;

public class HumanBreedingController : MonoSingleton<HumanBreedingController>
{
	public Transform SceneContent;

	private int m_aedesBreedTimeOut;
	private int m_totalAedesBreed;

	protected override void OnAwake()
	{
		// Starts disabled; breeding happens only when some other code calls UpdateBreeding.
		enabled = false;
		m_totalAedesBreed = 0;
	}

	public void UpdateBreeding()
	{
		int instantCount, currentCount, maxAllowed;

		//villager
		maxAllowed = 50;
		currentCount = GameContext.Instance.GamePlayModel.Villagers.Count;
		instantCount = GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed;
		// If the cap is already exceeded the clamp goes negative and the loop runs zero times,
		// e.g. 52 villagers gives 50 - 52 = -2.
		if (currentCount + instantCount > maxAllowed)
		{
			instantCount = maxAllowed - currentCount;
		}

		for (int i = 0; i < instantCount; i++)
		{
			Adult adult = Adult.Spawn(SceneContent);
			adult.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomHouse());

			GameContext.Instance.GamePlayModel.Villagers.Add(adult);
		}
		GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed = 0;

		currentCount = GameContext.Instance.GamePlayModel.AedesMinions.Count;
		// Countdown step scales with frame time and minion count: a 0.02 s frame with 10 minions
		// gives 0.02 * 200 * 10 = 40, capped by AedesBreedMaxTimeDown. With no minions the step is
		// 0, but the timeout starts at 0, so the first call still breeds one mosquito.
		int modifier = (int)(Time.deltaTime * 200f * currentCount);
		if (modifier > GameContext.Instance.MasterDataModel.AedesBreedMaxTimeDown)
		{
			modifier = GameContext.Instance.MasterDataModel.AedesBreedMaxTimeDown;
		}
		m_aedesBreedTimeOut -= modifier;
		if (m_aedesBreedTimeOut <= 0)
		{
			m_aedesBreedTimeOut = GameContext.Instance.MasterDataModel.AedesBreedTimeOut;
			GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed ++;
		}
		instantCount = GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed;
		if (currentCount + instantCount > GameContext.Instance.MasterDataModel.MaxAedesMinions)
		{
			instantCount = GameContext.Instance.MasterDataModel.MaxAedesMinions - currentCount;
		}

		for (int i = 0; i < instantCount; i++)
		{
			AedesMale aedes = AedesMale.Spawn(SceneContent);
			aedes.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition());
			m_totalAedesBreed ++;
			GameContext.Instance.GamePlayModel.PlayerModel.SpawnedMosquitoes ++;
			// The counter spans all calls, not one batch; the infection is 1, 2, 4 or 8 because
			// integer Random.Range excludes its upper bound.
			if (m_totalAedesBreed % GameContext.Instance.MasterDataModel.InfectedAedesBreedRate == 0)
			{
				aedes.InfectedType = 1 << UnityEngine.Random.Range(0, 4);
			}
			GameContext.Instance.GamePlayModel.AedesMinions.Add(aedes);

			// Uses the villager attack effect as an expiring holder and attaches the breed effect
			// prefab to it at the new mosquito's position.
			GameObject breedingEffect = (GameObject)GameObject.Instantiate(CommonResources.Instance.VillagerAttackEffect);
			breedingEffect.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
			breedingEffect.GetComponent<ExpiringObject>().AddChild(CommonResources.Instance.AedesBreedEffectPrefab);
			breedingEffect.transform.localPosition = aedes.transform.localPosition;
		}
		GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed = 0;
	}
}
