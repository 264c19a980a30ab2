/*
 * Drops collectible items at random points of the map on a randomized timer. CollectSpawners must
 * run first to gather every flower, booster, mosquito and virus spawner in the scene.
 * UpdateSpawning then counts down in milliseconds each call and, when the timer runs out, rolls a
 * weighted choice between flower, booster and virus. Each spawn method picks one spawner of its
 * kind and places a new prefab instance under the scene content root, at a random point of that
 * spawner's area and at the fly height. It needs at least one spawner of that kind.
 */
using UnityEngine;

public class ItemsSpawnerController : MonoBehaviour
{
    /// <summary>
    /// Milliseconds until the next spawn; starting at 0 makes the first UpdateSpawning call spawn
    /// at once.
    /// </summary>
    int m_spawnTimeOut = 0;
    private static ItemsSpawnerController g_instance = null;
    FlowerSpawner[] m_flowerSpawners;
    BoosterSpawner[] m_boosterSpawners;
    AedesSpawner[] m_aedesSpawners;
    VirusSpawner[] m_virusSpawners;

    void Awake()
    {
        // The static instance is whichever controller ran Awake most recently.
        g_instance = this;
    }

    public void CollectSpawners()
    {
        m_flowerSpawners = FindObjectsOfType<FlowerSpawner>();
        m_boosterSpawners = FindObjectsOfType<BoosterSpawner>();
        m_aedesSpawners = FindObjectsOfType<AedesSpawner>();
        m_virusSpawners = FindObjectsOfType<VirusSpawner>();
    }
    public void UpdateSpawning()
    {
        // Frame time is converted to whole milliseconds by truncation, so a 16.7 ms frame
        // subtracts 16.
        m_spawnTimeOut -= (int)(Time.deltaTime*1000);
        if (m_spawnTimeOut <= 0)
        {
            m_spawnTimeOut = GameContext.Instance.MasterDataModel.GetRandomSpawnTimeOut();
            FastRandom random = new FastRandom();
            // Weights come from master data, and each carries a tag of 1, 2 or 3. The switch maps
            // the rolled tag to flower, booster or virus, and any other value spawns nothing;
            // SpawnAedes is never chosen here.
            FastRandom.WeightValue[] weightItems = new FastRandom.WeightValue[] { 
                new FastRandom.WeightValue(GameContext.Instance.MasterDataModel.FlowerSpawnWeight, 1),
                new FastRandom.WeightValue(GameContext.Instance.MasterDataModel.BoosterSpawnWeight, 2),
                new FastRandom.WeightValue(GameContext.Instance.MasterDataModel.VirusSpawnWeight, 3),
            };
            int selWeight = random.Roll(weightItems);
            switch(selWeight)
            {
                case 1:
                    SpawnFlower();
                    break;
                case 2:
                    SpawnBooster();
                    break;
                case 3:
                    SpawnVirus();
                    break;
            }
        }
    }

    public void SpawnFlower()
    {
        FlowerSpawner spawner = m_flowerSpawners[UnityEngine.Random.Range(0, m_flowerSpawners.Length)];
        Vector3 position = spawner.transform.localPosition;
        // The spawner's height is discarded; the final height comes only from GodFlyHeight.
        position.y = 0;
        Bounds dropArea = spawner.Area;
        GameObject flower = Instantiate(CommonResources.Instance.FlowerPrefab) as GameObject;
        flower.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
		
		// The area's min and max are added as offsets to the spawner position, so Area is treated
		// as relative to the spawner. The parent is set first, so this local position is in the
		// content root's space.
		flower.transform.localPosition = 
				position
				+ new Vector3( UnityEngine.Random.Range(dropArea.min.x, dropArea.max.x),
		              GameContext.Instance.MasterDataModel.GodFlyHeight,
					  UnityEngine.Random.Range(dropArea.min.z, dropArea.max.z)	);
    }

	public void SpawnBooster ()
	{
        BoosterSpawner spawner = m_boosterSpawners[UnityEngine.Random.Range(0, m_boosterSpawners.Length)];
        Vector3 position = spawner.transform.localPosition;
        position.y = 0;
        Bounds dropArea = spawner.Area;
        // A roll of 0..99 picks the booster prefab: below 50 gives index 0 (50%), 50..79 gives
        // index 1 (30%) and 80..99 gives index 2 (20%). For example, a roll of 65 gives index 1.
        int delta = UnityEngine.Random.Range(0, 100);
        if(delta < 50)
        {
            delta = 0;
        }
        else if(delta < 80)
        {
            delta = 1;
        }
        else
        {
            delta = 2;
        }
        GameObject booster = Instantiate(CommonResources.Instance.BoosterPrefabs[delta]) as GameObject;
        booster.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
        booster.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(dropArea.min.x, dropArea.max.x),
                GameContext.Instance.MasterDataModel.GodFlyHeight,
                UnityEngine.Random.Range(dropArea.min.z, dropArea.max.z));
	}
	
	public void SpawnAedes ()
	{
        AedesSpawner spawner = m_aedesSpawners[UnityEngine.Random.Range(0, m_aedesSpawners.Length)];
		Vector3 position = spawner.transform.localPosition;
		position.y = 0;
		Bounds dropArea = spawner.Area;
        GameObject aedes = Instantiate(CommonResources.Instance.AedesPrefab) as GameObject;
		aedes.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
        aedes.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(dropArea.min.x, dropArea.max.x),
                GameContext.Instance.MasterDataModel.GodFlyHeight,
                UnityEngine.Random.Range(dropArea.min.z, dropArea.max.z));
	}
	
	public void SpawnVirus ()
	{
        VirusSpawner spawner = m_virusSpawners[UnityEngine.Random.Range(0, m_virusSpawners.Length)];
		Vector3 position = spawner.transform.localPosition;
		position.y = 0;
		Bounds dropArea = spawner.Area;
        // The integer overload excludes the upper bound, so the index is 1, 2 or 3, and
        // VirusPrefabs needs at least four entries.
        int delta = UnityEngine.Random.Range(1, 4);
        GameObject virus = Instantiate(CommonResources.Instance.VirusPrefabs[delta]) as GameObject;
		virus.transform.parent = GameContext.Instance.GamePlayModel.SceneContentRoot;
        virus.transform.localPosition = position + new Vector3(UnityEngine.Random.Range(dropArea.min.x, dropArea.max.x),
                GameContext.Instance.MasterDataModel.GodFlyHeight,
                UnityEngine.Random.Range(dropArea.min.z, dropArea.max.z));
	}
    public static ItemsSpawnerController Instance { get { return g_instance; } }
}
