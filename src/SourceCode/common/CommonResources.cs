/*
 * A lazily created holder for the prefabs and fonts the game spawns. The first read of Instance
 * builds it and calls Load. Load fills each field from a resource path using as casts, so a path
 * that yields nothing, or an object of another type, leaves the field null without throwing. The
 * paths are the ones Prefabs registers.
 */
using UnityEngine;

public class CommonResources
{
	private static CommonResources s_instance;

	public GameObject AdultPrefab;
	public GameObject TeacherPrefab;
	public GameObject DoctorPrefab;
	public GameObject ScientistPrefab;
	public GameObject ExterminatorPrefab;

	public GameObject AedesMalePrefab;
	public GameObject AedesKamikazePrefab;
	public GameObject AedesZombiePrefab;

	public GameObject FlowerPrefab;
	/// <summary>
	/// The size of 3 sets how many booster paths Load reads, Booster0 to Booster2, one for each
	/// registered booster power.
	/// </summary>
	public GameObject[] BoosterPrefabs = new GameObject[3];
	public GameObject AedesPrefab;
	/// <summary>
	/// The size of 4 matches the registered Virus0 to Virus3, indexed by virus type.
	/// </summary>
	public GameObject[] VirusPrefabs = new GameObject[4];
	public GameObject HumanItemPrefab;
	public GameObject AedesBountyItem;

	public GameObject VillagerAttackEffect;
	public GameObject AedesBreedEffectPrefab;
	public GameObject GodTouchEffect;
	public GameObject ItemConsumeEffect;
	public GameObject HealingEffect;

	public GameObject MinigameStarPrefab;

	public UIFont FontComicPrefab;
	public UIFont FontArialPrefab;

	/// <summary>
	/// The instance is created and filled on first read; later reads return the same object.
	/// </summary>
	public static CommonResources Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new CommonResources();
				s_instance.Load();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Calling Load again reloads every field, replacing the references.
	/// </summary>
	public void Load()
	{
		AdultPrefab = Resources.Load("Villager/Adult") as GameObject;
		TeacherPrefab = Resources.Load("Villager/Teacher") as GameObject;
		DoctorPrefab = Resources.Load("Villager/Doctor") as GameObject;
		ScientistPrefab = Resources.Load("Villager/Scientist") as GameObject;
		ExterminatorPrefab = Resources.Load("Villager/Exterminator") as GameObject;

		AedesMalePrefab = Resources.Load("Aedes/AedesMale") as GameObject;
		AedesKamikazePrefab = Resources.Load("Aedes/AedesKamikaze") as GameObject;
		AedesZombiePrefab = Resources.Load("Aedes/AedesZombie") as GameObject;

		FlowerPrefab = Resources.Load("Items/Flower") as GameObject;
		// The loop bounds follow the array lengths, so resizing an array changes which numbered
		// paths are read.
		for (int i = 0; i < BoosterPrefabs.Length; i++)
		{
			BoosterPrefabs[i] = Resources.Load("Items/Booster" + i) as GameObject;
		}
		AedesPrefab = Resources.Load("Items/AedesItem") as GameObject;
		for (int i = 0; i < VirusPrefabs.Length; i++)
		{
			VirusPrefabs[i] = Resources.Load("Items/Virus" + i) as GameObject;
		}
		HumanItemPrefab = Resources.Load("Items/HumanItem") as GameObject;
		AedesBountyItem = Resources.Load("Items/AedesBountyItem") as GameObject;

		VillagerAttackEffect = Resources.Load("Effects/VillagerAttackEffect") as GameObject;
		AedesBreedEffectPrefab = Resources.Load("Effects/AedesBreedEffect") as GameObject;
		GodTouchEffect = Resources.Load("Effects/GodTouchEffect") as GameObject;
		ItemConsumeEffect = Resources.Load("Effects/ItemConsumeEffect") as GameObject;
		HealingEffect = Resources.Load("Effects/HealingEffect") as GameObject;

		MinigameStarPrefab = Resources.Load("GUI/MinigameStar") as GameObject;

		// The font resources return the UIFont component itself, so the cast is to UIFont rather
		// than to GameObject.
		FontComicPrefab = Resources.Load("Fonts/Comic") as UIFont;
		FontArialPrefab = Resources.Load("Fonts/Arial") as UIFont;
	}
}
