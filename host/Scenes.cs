/*
 * Builds each playable scene from code by registering a named builder with Engine. Each builder
 * creates game objects, adds the controller components and hands shared references between them,
 * such as one SceneContent transform given to both a breeding controller and a scene controller.
 * MainCamera is shared by three of the builders. Exterior01 lays out the village as a graph of
 * Waypoint objects: roads in a grid, with houses and a university linked to the roads both ways.
 */
using UnityEngine;

/// <summary>
/// The scenes that Unity's editor saved, built here from the game's own classes.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
		// The GamePlay scene holds only a GamePlayController on its own object.
		Engine.RegisterScene("GamePlay", delegate { new GameObject("GamePlayController").AddComponent<GamePlayController>(); });
		Engine.RegisterScene("Adventure", Adventure);
		Engine.RegisterScene("HumanAdventure", HumanAdventure);
		Engine.RegisterScene("exterior01", Exterior01);
	}

	/// <summary>
	/// The camera sits 14 up and 10 back from the origin, pitched 50 degrees down, and carries the
	/// MainCamera tag so lookups by that tag find it.
	/// </summary>
	static void MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.localPosition = new Vector3(0f, 14f, -10f);
		camera.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
	}

	static void MainMenu()
	{
		new GameObject("MainMenuController").AddComponent<MainMenuController>();
		new GameObject("ConfigurationController").AddComponent<ConfigurationController>();
		new GameObject("MasterDataController").AddComponent<MasterDataController>();
		new GameObject("StateMainMenu").AddComponent<StateMainMenu>();
		MainCamera();
	}

	static void Adventure()
	{
		// One SceneContent transform is passed to both the breeding controller and the scene
		// controller, so both hold the same parent object.
		Transform content = new GameObject("SceneContent").transform;
		GameObject controllers = new GameObject("Controllers");
		AedesBreedingController breeding = controllers.AddComponent<AedesBreedingController>();
		breeding.SceneContent = content;
		ItemsSpawnerController spawner = controllers.AddComponent<ItemsSpawnerController>();
		controllers.AddComponent<GameTimeController>();
		AdventureSceneController scene = new GameObject("AdventureSceneController").AddComponent<AdventureSceneController>();
		scene.SceneContent = content;
		scene.BreedingController = breeding;
		scene.ItemsSpawnerController = spawner;
		MainCamera();
		new GameObject("MinigameRoot");
	}

	/// <summary>
	/// Built the same way as Adventure, but with a HumanBreedingController and no
	/// ItemsSpawnerController.
	/// </summary>
	static void HumanAdventure()
	{
		Transform content = new GameObject("SceneContent").transform;
		GameObject controllers = new GameObject("Controllers");
		HumanBreedingController breeding = controllers.AddComponent<HumanBreedingController>();
		breeding.SceneContent = content;
		controllers.AddComponent<GameTimeController>();
		HumanAdventureSceneController scene = new GameObject("HumanAdventureSceneController").AddComponent<HumanAdventureSceneController>();
		scene.SceneContent = content;
		scene.BreedingController = breeding;
		MainCamera();
		new GameObject("MinigameRoot");
	}

	// a 48 x 48 village: a 5 x 5 grid of road waypoints, houses beside the roads, one university, one spawner of each kind
	static void Exterior01()
	{
		// The Ground renderer's 48 by 48 bounds, centred on the origin, give the village its
		// extent, and StartingLocation keeps references to the ground and terrain objects.
		StartingLocation start = new GameObject("StartingLocation").AddComponent<StartingLocation>();
		Renderer ground = new GameObject("Ground").AddComponent<Renderer>();
		ground.transform.parent = start.transform;
		ground.localBounds = new Bounds(Vector3.zero, new Vector3(48f, 0f, 48f));
		start.GroundObject = ground.gameObject;
		start.TerrainObject = new GameObject("Terrain").AddComponent<Terrain>();

		Waypoint[,] roads = new Waypoint[5, 5];
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				// Roads are 10 apart from -20 to 20 on both axes; for example, i = 0 and j = 4
				// gives (-20, 0, 20).
				roads[i, j] = Place<Waypoint>("Road", (i - 2) * 10f, (j - 2) * 10f);
			}
		}
		// Links are made in a second pass because every road must exist before a neighbor can
		// point at it.
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				System.Collections.Generic.List<Waypoint> neighbors = new System.Collections.Generic.List<Waypoint>();
				// Roads are linked up, down, left and right inside the grid, so corners get 2 road
				// neighbors, edge roads 3 and inner roads 4.
				if (i > 0) neighbors.Add(roads[i - 1, j]);
				if (i < 4) neighbors.Add(roads[i + 1, j]);
				if (j > 0) neighbors.Add(roads[i, j - 1]);
				if (j < 4) neighbors.Add(roads[i, j + 1]);
				// A house stands at each road whose i + j is even, except the centre: 13 such
				// roads minus the centre gives 12 houses, each offset by +3 on x and z (i = 0, j =
				// 0 puts one at (-17, 0, -17)).
				if ((i + j) % 2 == 0 && !(i == 2 && j == 2))
				{
					// Beside links the house to this road, and adding it to the road's list makes
					// the link two-way.
					neighbors.Add(Beside(Place<House>("House", (i - 2) * 10f + 3f, (j - 2) * 10f + 3f), roads[i, j]));
				}
				if (i == 2 && j == 2)
				{
					// The centre road at (0, 0) gets the university at (3, 0, -3) instead of a
					// house.
					neighbors.Add(Beside(Place<University>("University", 3f, -3f), roads[i, j]));
				}
				roads[i, j].Neighbors = neighbors.ToArray();
			}
		}

		// One spawner of each kind stands at each of the four (±10, ±10) points, and each gets a
		// 16 by 16 Area centred at zero.
		Place<FlowerSpawner>("FlowerSpawner", -10f, 10f).Area = new Bounds(Vector3.zero, new Vector3(16f, 0f, 16f));
		Place<BoosterSpawner>("BoosterSpawner", 10f, 10f).Area = new Bounds(Vector3.zero, new Vector3(16f, 0f, 16f));
		Place<AedesSpawner>("AedesSpawner", -10f, -10f).Area = new Bounds(Vector3.zero, new Vector3(16f, 0f, 16f));
		Place<VirusSpawner>("VirusSpawner", 10f, -10f).Area = new Bounds(Vector3.zero, new Vector3(16f, 0f, 16f));
	}

	static T Place<T>(string name, float x, float z) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		component.transform.localPosition = new Vector3(x, 0f, z);
		return component;
	}

	/// <summary>
	/// A building gets a 2 by 4 by 2 Area and only the one road as its neighbor, and is returned so
	/// the caller can add it to that road's list.
	/// </summary>
	static Waypoint Beside(Waypoint building, Waypoint road)
	{
		building.Area = new Bounds(Vector3.zero, new Vector3(2f, 4f, 2f));
		building.Neighbors = new Waypoint[] { road };
		return building;
	}
}
