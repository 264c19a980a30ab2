/*
 * A waypoint of type id 2 that keeps pesticide reserves and an education level clamped between 0
 * and the master data maximum. Each frame two millisecond countdowns run. One lowers education by
 * one whenever it expires. The other runs only while education is at or above the breeding
 * threshold; when it expires, it spawns an AedesZombie at fly height above the university's
 * position, adds it to the minion list and marks the Wolbachia event satisfied. Collecting bounty
 * items raises education and every reserve by the count.
 */
using UnityEngine;

public class University : Waypoint
{
	public int PesticideCoilsReserve;
	public int PesticideCurtainsReserve;
	public int PesticideSpraysReserve;

	private int m_appointmentCount;
	private int m_educationLevel;
	private int m_educationDecayTimeOut;
	private int m_breedingZombieTimeOut;

	public override int TypeId
	{
		get { return 2; }
	}

	public bool HasItems
	{
		get { return PesticideCoilsReserve > 0 || PesticideCurtainsReserve > 0 || PesticideSpraysReserve > 0; }
	}

	public int AppointmentCount
	{
		get { return m_appointmentCount; }
		set { m_appointmentCount = value; }
	}

	public int EducationLevel
	{
		get { return m_educationLevel; }
		set { m_educationLevel = Mathf.Clamp(value, 0, GameContext.Instance.MasterDataModel.UniversityMaxEducationLevel); }
	}

	void Start()
	{
		// The countdowns are first loaded in Start, so they begin at their full master data times.
		m_educationDecayTimeOut = GameContext.Instance.MasterDataModel.UniversityEducationDecayTime;
		m_breedingZombieTimeOut = GameContext.Instance.MasterDataModel.UniversityBreedingZombieTime;
	}

	void Update()
	{
		// The frame time is truncated to whole milliseconds; for example, 0.0166 seconds becomes
		// 16.
		int deltaTimeMS = (int)(Time.deltaTime * 1000);

		m_educationDecayTimeOut -= deltaTimeMS;
		if (m_educationDecayTimeOut <= 0)
		{
			m_educationDecayTimeOut = GameContext.Instance.MasterDataModel.UniversityEducationDecayTime;
			// Going through the setter keeps the level from dropping below 0.
			EducationLevel -= 1;
		}

		// Below the threshold the breeding countdown keeps its remaining value instead of
		// resetting.
		if (m_educationLevel >= GameContext.Instance.MasterDataModel.UniversityEducationLevelForBreedingZombie)
		{
			m_breedingZombieTimeOut -= deltaTimeMS;
			if (m_breedingZombieTimeOut <= 0)
			{
				m_breedingZombieTimeOut = GameContext.Instance.MasterDataModel.UniversityBreedingZombieTime;

				Vector3 position = transform.localPosition;
				position.y = GameContext.Instance.MasterDataModel.AedesFlyHeight;
				AedesZombie zombie = AedesZombie.Spawn(GameContext.Instance.GamePlayModel.SceneContentRoot);
				zombie.SetStartingLocation(position);
				GameContext.Instance.GamePlayModel.AedesMinions.Add(zombie);
				Singleton<EventsModel>.Instance.AppearWolbachia.IsSatisfied = true;
			}
		}
	}

	public void CollectAedesBountyItem(int count)
	{
		// Education goes through the clamped setter, but the reserves have no upper limit.
		EducationLevel += count;
		PesticideCoilsReserve += count;
		PesticideCurtainsReserve += count;
		PesticideSpraysReserve += count;
	}
}
