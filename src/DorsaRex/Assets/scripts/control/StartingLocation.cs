/*
 * On Awake, it publishes itself, with its ground and terrain references, as the game play model's
 * starting location.
 */
using UnityEngine;

public class StartingLocation : MonoBehaviour
{
	public GameObject GroundObject;
	public Terrain TerrainObject;

	void Awake()
	{
		GameContext.Instance.GamePlayModel.StartingLocation = this;
	}
}
