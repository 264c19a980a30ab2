/*
 * Turns pending breed requests into spawned villagers and mosquitoes, and counts down per-enemy
 * timers that spawn at most one teacher, exterminator, doctor or scientist at a time.
 * UpdateBreeding reads and then zeroes the counts in GamePlayModel.BreedingModel, caps each batch
 * at the MasterData maximum, and adds every spawned unit to the matching GamePlayModel list. An
 * enemy appears only when its timer reaches zero and its EventsModel condition is satisfied.
 * EventsModel can set a timer to zero for an immediate spawn on the next UpdateBreeding call.
 */
using UnityEngine;

/// <summary>
/// Class to spawn Villager/AedesMinion at n interval based on percentage
/// </summary>
public class AedesBreedingController : MonoSingleton<AedesBreedingController>
{

    /// <summary>
    /// The scene content. This acts as parent for the spawned gameobject
    /// </summary>
    public Transform SceneContent;

    /// <summary>
    /// Spawn interval time outs, taken from MasterData.
    /// </summary>
    private int m_exterminatorSpawnTimeOut;
    private int m_doctorSpawnTimeOut;
    private int m_teacherSpawnTimeOut;
	private int m_scientistSpawnTimeOut;

	public int ExterminatorSpawnTimeOut
	{
		get{return m_exterminatorSpawnTimeOut;}
		set{m_exterminatorSpawnTimeOut = value;}
	}

	public int DoctorSpawnTimeOut
	{
		get{return m_doctorSpawnTimeOut;}
		set{m_doctorSpawnTimeOut = value;}
	}

	public int TeacherSpawnTimeOut
	{
		get{return m_teacherSpawnTimeOut;}
		set{m_teacherSpawnTimeOut = value;}
	}

	public int ScientistSpawnTimeOut
	{
		get{return m_scientistSpawnTimeOut;}
		set{m_scientistSpawnTimeOut = value;}
	}


    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void OnAwake()
    {
        //Disable this controller until we call it to Initialize!
        enabled = false;

        // Each enemy starts with its own random interval from MasterData. The timers only count
        // down inside UpdateBreeding, so time passes for them only while that method is being
        // called.
        TeacherSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomTeacherAppearInterval();
        ExterminatorSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomExterminatorAppearInterval();
        DoctorSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomDoctorAppearInterval();
        ScientistSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomScientistAppearInterval();
    }

    /// <summary>
    /// Updates the breeding when player cast the breeding event
    /// </summary>
    public void UpdateBreeding()
    {
		int spawnCount;

        //Villager Breeding
        int initVillagersCount = GameContext.Instance.GamePlayModel.Villagers.Count;
        int maxVillagersCount = GameContext.Instance.MasterDataModel.MaxVillagers;
        spawnCount = GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed;

		// Caps the batch so the population never goes past the maximum; for example, 18 villagers,
		// 5 requested and a maximum of 20 gives 2 spawns. If the count is already above the
		// maximum, spawnCount goes negative and the loop runs zero times.
		if (initVillagersCount + spawnCount > maxVillagersCount)
		    spawnCount = maxVillagersCount - initVillagersCount;

        for (int i = 0; i < spawnCount; ++i)
        {
            Adult villager = Adult.Spawn(SceneContent);
            villager.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomHouse());
            GameContext.Instance.GamePlayModel.Villagers.Add(villager);
        }
        // Zeroing the request makes each request spawn only once, and any amount cut by the cap is
        // dropped rather than carried over.
        GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed = 0;

        //Mosquito Breeding
        int initMosquitoCount = GameContext.Instance.GamePlayModel.AedesMinions.Count;
        int maxMosquitoCount = GameContext.Instance.MasterDataModel.MaxAedesMinions;
        spawnCount = GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed;

		if (initMosquitoCount + spawnCount > maxMosquitoCount)
            spawnCount = maxMosquitoCount - initMosquitoCount;

        for (int i = 0; i < spawnCount; ++i)
        {
            AedesMale mosquito = AedesMale.Spawn(SceneContent);

			//spawn randomly
			if (GameContext.Instance.GamePlayModel.BreedingModel.IsInstantMosquitoBreedPositionRandom)
			{
            	mosquito.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomPosition());
			}
			else
			{
				// calculate random "narrow" location
	            Vector3 randomSpot = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
	            // Normalizing puts the mosquito exactly one unit from the breed position on the XZ
	            // plane. A zero vector cannot be normalized, so it falls back to Vector3.one.
	            if (randomSpot.sqrMagnitude > 0)
	                randomSpot = randomSpot.normalized;
	            else
	                randomSpot = Vector3.one;

	            mosquito.SetStartingLocation(GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreedPosition + randomSpot);
			}

            GameContext.Instance.GamePlayModel.AedesMinions.Add(mosquito);
            // Each spawned mosquito also counts toward the player's total, separate from the
            // AedesMinions list.
            GameContext.Instance.GamePlayModel.PlayerModel.SpawnedMosquitoes++;

            GameObject sfx = (GameObject)Instantiate(CommonResources.Instance.VillagerAttackEffect);

            // The effect is parented before its localPosition is set, so the mosquito's local
            // coordinates are read in SceneContentRoot's space.
            sfx.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;

            sfx.GetComponent<ExpiringObject>().AddChild(CommonResources.Instance.AedesBreedEffectPrefab);
            sfx.transform.localPosition = mosquito.transform.localPosition;
        }
        // Same consume-once reset as for villagers.
        GameContext.Instance.GamePlayModel.BreedingModel.InstantMosquitoBreed = 0;

        //Spawn enemy
		TeacherSpawnTimeOut -= (int)(Time.deltaTime * 1000);
        // The elapsed frame time is truncated to whole milliseconds; a deltaTime of 0.0166
        // subtracts 16. The timer keeps counting below zero until the event condition holds.
        if (TeacherSpawnTimeOut <= 0 && EventsModel.Instance.AppearTeacher.IsSatisfied)
        {
            // The interval is redrawn even when a teacher already exists, so the next attempt
            // waits a full new interval.
            TeacherSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomTeacherAppearInterval();

            // check if teacher exist
            bool b_FoundTeacher = false;
            // A linear scan by TypeId keeps to a single teacher in the Villagers list.
            foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers)
            {
                if (villager.TypeId == (int)VillagerTypes.Teacher)
                {
                    b_FoundTeacher = true;
                    break;
                }
            }

            if (!b_FoundTeacher)
            {
                Teacher teacher = Teacher.Spawn(SceneContent);
                teacher.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomHouse());
                GameContext.Instance.GamePlayModel.Villagers.Add(teacher);
            }
        }

		//Spawn enemy
		ExterminatorSpawnTimeOut -= (int)(Time.deltaTime * 1000);
		// Follows the same timer, condition and single-instance pattern as the teacher.
		if (ExterminatorSpawnTimeOut <= 0 && EventsModel.Instance.AppearExterminator.IsSatisfied)
		{
			ExterminatorSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomExterminatorAppearInterval();

			// check if exterminator exist
			bool b_FoundExterminator = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers)
			{
				if (villager.TypeId == (int)VillagerTypes.Exterminator)
				{
					b_FoundExterminator = true;
					break;
				}
			}

			if (!b_FoundExterminator)
			{
				Exterminator exterminator = Exterminator.Spawn(SceneContent);
				exterminator.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomHouse());
				GameContext.Instance.GamePlayModel.Villagers.Add(exterminator);
			}
		}

		// check scientist, 
		ScientistSpawnTimeOut -= (int)(Time.deltaTime * 1000);
		if (ScientistSpawnTimeOut <= 0 && EventsModel.Instance.AppearScientist.IsSatisfied)
		{
			ScientistSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomScientistAppearInterval();

			// Uniqueness here comes from the GamePlayModel.Scientist reference rather than a scan
			// of Villagers, so that reference must be cleared elsewhere for another scientist to
			// spawn.
			bool b_FoundScientist = GameContext.Instance.GamePlayModel.Scientist != null;

			if (!b_FoundScientist)
			{
				Scientist scientist = Scientist.Spawn(SceneContent);
				// Scientists start at a university, not at a house like the other enemies.
				scientist.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity());
				GameContext.Instance.GamePlayModel.Villagers.Add(scientist);

				// set as scientist
				GameContext.Instance.GamePlayModel.Scientist = scientist;
			}
		}

		//Spawn enemy
		DoctorSpawnTimeOut -= (int)(Time.deltaTime * 1000);
		// The doctor is handled last, using the same countdown and single-instance check as the
		// teacher.
		if (DoctorSpawnTimeOut <= 0 && EventsModel.Instance.AppearDoctor.IsSatisfied)
		{
			DoctorSpawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomDoctorAppearInterval();

			// check if doctor exist
			bool b_FoundDoctor = false;
			foreach (Villager villager in GameContext.Instance.GamePlayModel.Villagers)
			{
				if (villager.TypeId == (int)VillagerTypes.Doctor)
				{
					b_FoundDoctor = true;
					break;
				}
			}
			if (!b_FoundDoctor)
			{
				Doctor doctor = Doctor.Spawn(SceneContent);
				doctor.SetStartingLocation(GameContext.Instance.GamePlayModel.TileMap.GetRandomHouse());
				GameContext.Instance.GamePlayModel.Villagers.Add(doctor);
			}
		}


    }
}
