/*
 * Holds the game's fixed tuning data. Three static lookups turn an enemy, fact or virus id into a
 * struct of sprite name, display name and text. They read localized text through Localization.Get
 * at call time, so it follows the current language, and an unknown id returns the default struct
 * with null fields. Instance properties return constant durations, counts, ranges and weights, and
 * the GetRandom methods use the int overload of Random.Range, which excludes its upper bound.
 */
using UnityEngine;

public class MasterDataModel 
{
    /// <summary>
    /// Enemy ids run from 0 to 4 and are exactly the cases GetEnemyDescription handles.
    /// </summary>
    public const int ENEMY_TEACHER_ID = 0;
    public const int ENEMY_DOCTOR_ID = 1;
    public const int ENEMY_SCIENTIST_ID = 2;
    public const int ENEMY_EXTERMINATOR_ID = 3;
    public const int ENEMY_WOLBACHIA_ID = 4;

    public struct EnemyInfo
    {
        public string SpriteName;
        public string Name;
        public string Skill;   //  string value
        public string Effect;  //  string value
    }

    /// <summary>
    /// Fact ids run from 0 to 4 and select the localization key in GetFactDescription.
    /// </summary>
    public const int FACT_VICTIM_ID = 0;
    public const int FACT_FLOWER_ID = 1;
    public const int FACT_DENGUE_ID = 2;
    public const int FACT_MOSQUITO_ID = 3;
    public const int FACT_BLOODSUCKING_ID = 4;

    /// <summary>
    /// Every known fact shares the "teacher" sprite and a fixed English name; only Content varies
    /// and is localized. For example, factID 2 reads "Fact.Dengue" in the current language.
    /// </summary>
    public static FactInfo GetFactDescription(int factID)
    {
        FactInfo info = new FactInfo();
        switch (factID)
        {
            case MasterDataModel.FACT_VICTIM_ID:
                info.SpriteName = "teacher";
                info.Name = "Teacher";
                info.Content = Localization.Get("Fact.Victim");
                break;
            case MasterDataModel.FACT_FLOWER_ID:
                info.SpriteName = "teacher";
                info.Name = "Teacher";
                info.Content = Localization.Get("Fact.Flower");
                break;
            case MasterDataModel.FACT_DENGUE_ID:
                info.SpriteName = "teacher";
                info.Name = "Teacher";
                info.Content = Localization.Get("Fact.Dengue");
                break;
            case MasterDataModel.FACT_MOSQUITO_ID:
                info.SpriteName = "teacher";
                info.Name = "Teacher";
                info.Content = Localization.Get("Fact.Mosquito");
                break;
            case MasterDataModel.FACT_BLOODSUCKING_ID:
                info.SpriteName = "teacher";
                info.Name = "Teacher";
                info.Content = Localization.Get("Fact.BloodSucking");
                break;
        }

        return info;
    }

    public struct FactInfo
    {
        public string SpriteName;
        public string Name;
        public string Content;
    }

    /// <summary>
    /// Each enemy gets its own sprite and a localized name, skill and effect.
    /// WarningEnemyGUI.SetContent puts these into its format string, where null fields from an
    /// unknown id print as empty text.
    /// </summary>
    public static EnemyInfo GetEnemyDescription(int enemyID)
    {
        EnemyInfo info = new EnemyInfo();
        switch (enemyID)
        {
            case MasterDataModel.ENEMY_TEACHER_ID:
                info.SpriteName = "teacher";
                info.Name = Localization.Get("EnemyInfo.TeacherName");
                info.Skill = Localization.Get("EnemyInfo.TeacherSkill");
                info.Effect = Localization.Get("EnemyInfo.TeacherEffect");
                break;
            case MasterDataModel.ENEMY_DOCTOR_ID:
                info.SpriteName = "doctor";
                info.Name = Localization.Get("EnemyInfo.DoctorName");
                info.Skill = Localization.Get("EnemyInfo.DoctorSkill");
                info.Effect = Localization.Get("EnemyInfo.DoctorEffect");
                break;
            case MasterDataModel.ENEMY_SCIENTIST_ID:
                info.SpriteName = "scientist";
                info.Name = Localization.Get("EnemyInfo.ScientistName");
                info.Skill = Localization.Get("EnemyInfo.ScientistSkill");
                info.Effect = Localization.Get("EnemyInfo.ScientistEffect");
                break;
            case MasterDataModel.ENEMY_EXTERMINATOR_ID:
                info.SpriteName = "exter";
                info.Name = Localization.Get("EnemyInfo.ExterminatorName");
                info.Skill = Localization.Get("EnemyInfo.ExterminatorSkill");
                info.Effect = Localization.Get("EnemyInfo.ExterminatorEffect");
                break;
            case MasterDataModel.ENEMY_WOLBACHIA_ID:
                info.SpriteName = "wolbachia";
                info.Name = Localization.Get("EnemyInfo.WolbachiaName");
                info.Skill = Localization.Get("EnemyInfo.WolbachiaSkill");
                info.Effect = Localization.Get("EnemyInfo.WolbachiaEffect");
                break;
        }
        return info;
    }

    /// <summary>
    /// Virus ids start at 1, so an id of 0 is unknown here and yields the empty struct.
    /// </summary>
    public const int VIRUS_TYPE_A_ID = 1;
    public const int VIRUS_TYPE_B_ID = 2;
    public const int VIRUS_TYPE_C_ID = 3;
    public const int VIRUS_TYPE_D_ID = 4;

    public struct VirusInfo
    {
        public string SpriteName;
        public string Name;
        public string Effect;
    }

    /// <summary>
    /// Names are fixed English text numbered 1 to 4, one higher than each sprite suffix; all four
    /// share the localized "Common.SpreadOut" effect.
    /// </summary>
    public static VirusInfo GetVirusDescription(int virusID)
    {
        VirusInfo info = new VirusInfo();
        switch (virusID)
        {
            case MasterDataModel.VIRUS_TYPE_A_ID:
                info.SpriteName = "virus_type_0";
                info.Name = "Dengue virus 1";
                info.Effect = Localization.Get("Common.SpreadOut");
                break;
            case MasterDataModel.VIRUS_TYPE_B_ID:
                info.SpriteName = "virus_type_1";
                info.Name = "Dengue virus 2";
                info.Effect = Localization.Get("Common.SpreadOut");
                break;
            case MasterDataModel.VIRUS_TYPE_C_ID:
                info.SpriteName = "virus_type_2";
                info.Name = "Dengue virus 3";
                info.Effect = Localization.Get("Common.SpreadOut");
                break;
            case MasterDataModel.VIRUS_TYPE_D_ID:
                info.SpriteName = "virus_type_3";
                info.Name = "Dengue virus 4";
                info.Effect = Localization.Get("Common.SpreadOut");
                break;
        }
        return info;
    }

    /// <summary>
    /// Starts false; MasterDataController sets it to true.
    /// </summary>
    private bool m_isReady = false;
    public bool IsReady {
		get {
			return m_isReady;
		} set {
			m_isReady = value;
		}
	}

    /// <summary>
    /// Returns 80000 to 119999, since the upper bound is excluded.
    /// </summary>
    public int GetRandomAedesAge()
    {
        return Random.Range(80000, 120000);
    }

    // infections
    public int MinionLifeLeech 
    {
		get {
			return 5000; // -5s for minion
		}
	}

    // minion & villager
    public int InitialAedesMinionsCount
    {
        // Starting counts of 10 minions and 10 villagers sit below the caps of 100 minions and 20
        // villagers.
        get {
            return 10;
        }
    }

    public int InitialVillagersCount
    {
        get {
            return 10;
        }
    }

    public int MaxAedesMinions
    {
        get {
            return 100;
        }
    }

    public int MaxVillagers
    {
        get {
            return 20;
        }
    }

    /// <summary>
    /// Returns 8000 to 14999.
    /// </summary>
    public int GetVillagerRandomLife()
    {
        return Random.Range(8000, 15000);
    }

    public int MinLifeNeedToHeal {
		get {
            return 1000;
		}
	}

    public float AedesFlyHeight
    {
        get {
            return 5.0f;
        }
    }

    // god:	
    public float GodMaxSpeed
    {
        // The god's speed ranges from GodMinSpeed 2 to this maximum of 6.
        get {
            return 6;
        }
    }

    public float GodTurnSpeed {
		get {
			return 2;
		}
	}

    public float GodMinSpeed
    {
        get {
            return 2;
        }
    }

    public float GodFlyHeight
    {
        get {
            return 6;
        }
    }

    public float GodCameraDistance
    {
        get
        {
            return 10;
        }
    }

    public float ScientistCameraDistance
    {
        get
        {
            return 20;
        }
    }

    // AEDES ATTACK TIME OUT
    public int AedesAttackTimeOut
    {
        get {
            return 2000; // 2seconds cooldown
        }
    }

    // AEDES BREED
    public int AedesBreedTimeOut
    {
        get {
            return 10000; // 10seconds
        }
    }

    public int InfectedAedesBreedRate
    {
        get {
            return 10; // 10 percent push
        }
    }

    public int AedesBreedMaxTimeDown
    {
        get {
            return 5000;
        }
    }

    public int AedesLandingTimeOut
    {
        get {
            return 500;
        }
    }

    public int MaxAedesBreedingEfficiency
    {
        get {
            return 4;
        }
    }

    public int VillagerAttackTimeOut
    {
        get {
            return 2000;
        }
    }

    /// <summary>
    /// Returns 1000 to 4999.
    /// </summary>
    public int GetRandomSpawnTimeOut()
    {
        return Random.Range(1000, 5000);
    }

    /// <summary>
    /// At the millisecond scale the comments above use, these give 20, 8, 5 and 10 seconds of life
    /// to Aedes, flower, booster and virus items.
    /// </summary>
    public int AedesItemAliveTime
    {
        get {
            return 20000;
        }
    }

    public int FlowerAliveTime
    {
        get
        {
            return 8000;
        }
    }

    public int FlowerValue
    {
        get
        {
            return 6000;
        }
    }

    public int BoosterAliveTime
    {
        get
        {
            return 5000;
        }
    }

    public int BoosterEffectTime
    {
        get
        {
            return 8000;
        }
    }

    public int VirusItemAliveTime
    {
        get
        {
            return 10000;
        }
    }

    public int VirusEffectTime
    {
        get
        {
            return 10000;
        }
    }

    public int BaseDiseaseTime
    {
        get
        {
            return 10000;
        }
    }

    public int MaxToleratedInfections
    {
        get
        {
            return 2;
        }
    }

    public float HeatingSpeed
    {
        get
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// Holds the square of 1.5 so it can be compared with a squared distance, giving a reach of 1.5
    /// units.
    /// </summary>
    public float SqrConsumeableItemCollisionSize
    {
        get {
            return 1.5f * 1.5f;
        }
    }
    
    /// <summary>
    /// All four spawn weights are 100, so they stand in a 1:1:1:1 ratio.
    /// </summary>
    public int FlowerSpawnWeight {
		get {
			return 100;
		}
	}

    public int BoosterSpawnWeight {
		get {
			return 100;
		}
	}

    public int AedesSpawnWeight {
		get {
			return 100;
		}
	}

    public int VirusSpawnWeight {
		get {
			return 100;
		}
	}

    public int VillagerBaseHitChance {
        get {
            return 20;
        }
    }

    public int VillagerLeastHitChance {
        get {
            return 10;
        }
    }

    public int VillagerLevelUpHitChance {
        get {
            return 10;
        }
    }

    public float VillagerJumpHeight
    {
        get
        {
            return 0f;
        }
    }

    public float MaxVillagerJumpHeight
    {
        get
        {
            return 1.5f;
        }
    }

    public float AedesKamikazeSpeed
    {
        get
        {
            return 3.0f;
        }
    }

    public int BodyHeatCoefficient
    {
        get
        {
            return 100;
        }
    }

    /// <summary>
    /// Random.Range(0, 0) returns its lower bound, so this interval is always 0; the same holds for
    /// the exterminator, doctor and scientist intervals.
    /// </summary>
    public int GetRandomTeacherAppearInterval()
    {
        return Random.Range(0, 0);
    }

    public int GetRandomExterminatorAppearInterval()
    {
        return Random.Range(0, 0);
    }

    /// <summary>
    /// 8 squared; checking a squared distance against 64 means an 8-unit radius.
    /// </summary>
    public float SqrExterminatorAwareRange
    {
        get {
            return 8*8;
        }
    }

    public int GetRandomDoctorAppearInterval()
    {
        return Random.Range(0, 0);
    }

    public int GetRandomScientistAppearInterval()
    {
        return Random.Range(0, 0);
    }

    /// <summary>
    /// Returns 1000 to 1499.
    /// </summary>
    public int GetRandomTimeOutBeforeTeaching()
    {
        return Random.Range(1000, 1500);
    }

    /// <summary>
    /// Returns 2000 to 29999, a much wider spread than the other timeouts.
    /// </summary>
    public int GetRandomTimeOutBeforeHealing()
    {
        return Random.Range(2000, 30000);
    }

    /// <summary>
    /// Returns 20000 to 39999; the doctor's hire time below returns 40000 to 59999.
    /// </summary>
    public int GetRandomExterminatorHireTime()
    {
        return Random.Range(20000, 40000);
    }

    /// <summary>
    /// Both exterminator phases return 5000 to 9999.
    /// </summary>
    public int GetRandomExterminatorTimeBeforeFlying()
    {
        return Random.Range(5000, 10000);
    }

    public int GetRandomExterminatorFlyingTime()
    {
        return Random.Range(5000, 10000);
    }

    public int GetRandomDoctorHireTime()
    {
        return Random.Range(40000, 60000);
    }

    /// <summary>
    /// Returns 3000 to 4999.
    /// </summary>
    public int GetRandomTimeOutBeforeLearning()
    {
        return Random.Range(3000, 5000);
    }

    /// <summary>
    /// The coil and curtain cooldowns return 5000 to 9999, and the spray cooldown returns 2000 to
    /// 3999.
    /// </summary>
    public int GetRandomPesticideCoilCooldown()
    {
        return Random.Range(5000, 10000);
    }

    public int GetRandomCurtainCooldown()
    {
        return Random.Range(5000, 10000);
    }

    public int GetRandomPesticideSprayCooldown()
    {
        return Random.Range(2000, 4000);
    }

    /// <summary>
    /// Each of the four education requirements is 1.
    /// </summary>
    public int RequiredEducationToGoToUniversity {
        get {
            return 1;
        }
    }

    public int RequiredEducationForCurtain {
        get {
            return 1;
        }
    }

    public int RequiredEducationForPesticideCoil {
        get {
            return 1;
        }
    }

    public int RequiredEducationForPesticideSpray {
        get {
            return 1;
        }
    }

    public int TeachingTime {
        get {
            return 300;
        }
    }

    public int HealingTime {
        get {
            return 2000;
        }
    }

    /// <summary>
    /// 1.5 squared gives a 1.5-unit radius; the curtain's 4.0 below gives a 2-unit radius.
    /// </summary>
    public float SqrPesticideCoilRange {
        get {
            return 2.25f;
        }
    }

    public float SqrCurtainRange {
        get {
            return 4.0f;
        }
    }

    public float CurtainEffectiveness {
        get {
            return 5;
        }
    }

    public int PesticideCoilDamage {
        get {
            return 100;
        }
    }

    public int VillagerSprayingTime {
        get {
            return 4000;
        }
    }

    /// <summary>
    /// 5000 is fifty times the coil's damage of 100.
    /// </summary>
    public int PesticideSprayDamage {
        get {
            return 5000;
        }
    }

    public int MaxUniversityAppointments {
        get {
            return 5;
        }
    }

    public int AedesBountyItemTime {
        get {
            return 60000;
        }
    }

    public int UniversityEducationDecayTime
    {
        get
        {
            return 60000;
        }
    }

    public int UniversityMaxEducationLevel
    {
        get
        {
            return 100;
        }
    }

    /// <summary>
    /// 55 is just over half of UniversityMaxEducationLevel, which is 100.
    /// </summary>
    public int UniversityEducationLevelForBreedingZombie
    {
        get
        {
            return 55;
        }
    }

    public int UniversityBreedingZombieTime
    {
        get
        {
            return 10000;
        }
    }

    /*
	Zombie Voodoo skill data
	*/

    public int AedesZombieAttackCooldown
    {
        get
        {
            return 500;
        }
    }

    /// <summary>
    /// 25 is 5 squared, a 5-unit radius.
    /// </summary>
    public float AedesZombieSqrAttackRange
    {
        get
        {
            return 25.0f;
        }
    }

    public int AedesZombieAttackStrength {
        get {
            return 500;
        }
    }

    /// <summary>
    /// Returns 50000 to 69999, below the normal Aedes age range of 80000 to 119999.
    /// </summary>
    public int GetRandomAedesZombieAge()
    {
        return Random.Range(50000, 70000);
    }
    
    public float GodSpeedTouchModifier
    {
        get
        {
            return 0.15f;
        }
    }

    public int VillagerDamageGodValue
    {
        get {
            return 5000;
        }
    }

    public float ScientistMoveSpeed
    {
        get
        {
            return 3.0f;
        }
    }

    public int ScientistResearchTime
    {
        get
        {
            return 3500;
        }
    }

    public int MaxAedesBountyItems
    {
        get {
            return 15;
        }
    }
}
