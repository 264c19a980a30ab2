/*
 * Holds the per-session gameplay state that other code reaches through
 * GameContext.Instance.GamePlayModel. It covers where the next scene load should lead and what is
 * being left, the live villager, Aedes minion and bounty item lists, and the current tile map and
 * starting location. It also keeps scene object references for the player, scientist and content
 * root, plus the breeding and player models. Most members are plain get/set properties written
 * directly by other code; HumanBreedingController, for example, adds spawned entities to these
 * lists. Reset returns a session to its starting state, and LoadSavedData goes through it as well.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GamePlayModel
{
	/// <summary>
	/// Target of the next scene load; the constructor defaults it to the "Adventure" scene and the
	/// "exterior01" map file at the origin.
	/// </summary>
	private string m_destinationScene;
	private string m_destinationMapFile;
	private Vector3 m_destinationPosition;
	private bool m_destinationPositionFixed;

	/// <summary>
	/// Record of the scene, map file and position being left; this class never sets them, so they
	/// stay null and zero until assigned through the properties.
	/// </summary>
	private string m_exitingScene;
	private string m_exitingMapFile;
	private Vector3 m_exitingPosition;

	private AedesBreedingModel m_breedingModel;
	private PlayerModel m_playerModel;

	private Transform m_sceneContentRoot;

	private StartingLocation m_startingLocation;

	private TileMap m_tileMap;

	private PlayerController m_player;
	private PlayerScientistController m_playerScientist;

	private Scientist m_scientist;

	private DateTime m_gameTime;

	/// <summary>
	/// Created once and cleared in place by Reset, so references handed out by the getters stay
	/// valid across resets unless a setter replaces the list.
	/// </summary>
	private List<Villager> m_villagers = new List<Villager>();
	private List<AedesMinion> m_aedesMinions = new List<AedesMinion>();
	private List<AedesBountyItem> m_aedesBountyItems = new List<AedesBountyItem>();

	public GamePlayModel()
	{
		m_destinationScene = "Adventure";
		m_destinationMapFile = "exterior01";
		m_destinationPosition = Vector3.zero;
		m_destinationPositionFixed = false;

		m_startingLocation = null;
		m_tileMap = null;

		m_breedingModel = new AedesBreedingModel();
		m_playerModel = new PlayerModel();
	}

	public void Reset()
	{
		// Clears the shared RVO simulator together with the entity lists below, so both start the
		// session empty.
		RVO.Simulator.Instance.Clear();

		m_villagers.Clear();
		m_aedesMinions.Clear();
		m_aedesBountyItems.Clear();

		m_gameTime = System.DateTime.Now;

		// Seeds pending spawn counts from master data; HumanBreedingController.UpdateBreeding
		// spawns these on its next call and then sets them back to zero.
		m_breedingModel.InstantMosquitoBreed = GameContext.Instance.MasterDataModel.InitialAedesMinionsCount;
		m_breedingModel.InstantVillagerBreed = GameContext.Instance.MasterDataModel.InitialVillagersCount;

		m_playerModel.Reset();
	}

	public void LoadSavedData(byte[] data)
	{
		Reset();
	}

	public string DestinationScene
	{
		get { return m_destinationScene; }
		set { m_destinationScene = value; }
	}

	public string DestinationMapFile
	{
		get { return m_destinationMapFile; }
		set { m_destinationMapFile = value; }
	}

	public string ExitingScene
	{
		get { return m_exitingScene; }
		set { m_exitingScene = value; }
	}

	public string ExitingMapFile
	{
		get { return m_exitingMapFile; }
		set { m_exitingMapFile = value; }
	}

	public Vector3 ExitingPosition
	{
		get { return m_exitingPosition; }
		set { m_exitingPosition = value; }
	}

	public Vector3 DestinationPosition
	{
		get { return m_destinationPosition; }
		set { m_destinationPosition = value; }
	}

	public bool DestinationPositionFixed
	{
		get { return m_destinationPositionFixed; }
		set { m_destinationPositionFixed = value; }
	}

	public StartingLocation StartingLocation
	{
		get { return m_startingLocation; }
		set { m_startingLocation = value; }
	}

	public TileMap TileMap
	{
		get { return m_tileMap; }
		set { m_tileMap = value; }
	}

	public List<Villager> Villagers
	{
		get { return m_villagers; }
		set { m_villagers = value; }
	}

	public DateTime GameTime
	{
		get { return m_gameTime; }
		set { m_gameTime = value; }
	}

	public PlayerController Player
	{
		get { return m_player; }
		set { m_player = value; }
	}

	public PlayerScientistController PlayerScientist
	{
		get { return m_playerScientist; }
		set { m_playerScientist = value; }
	}

	public List<AedesBountyItem> AedesBountyItems
	{
		get { return m_aedesBountyItems; }
		set { m_aedesBountyItems = value; }
	}

	public List<AedesMinion> AedesMinions
	{
		get { return m_aedesMinions; }
		set { m_aedesMinions = value; }
	}

	/// <summary>
	/// Read-only because the breeding model is created in the constructor and only its fields
	/// change afterwards.
	/// </summary>
	public AedesBreedingModel BreedingModel
	{
		get { return m_breedingModel; }
	}

	public Transform SceneContentRoot
	{
		get { return m_sceneContentRoot; }
		set { m_sceneContentRoot = value; }
	}

	public PlayerModel PlayerModel
	{
		get { return m_playerModel; }
		set { m_playerModel = value; }
	}

	public Scientist Scientist
	{
		get { return m_scientist; }
		set { m_scientist = value; }
	}
}
