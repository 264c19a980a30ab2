/*
 * Runs the human-side adventure scene with the same state pattern as the mosquito scene, but with
 * no before-exit step or item spawning. Start registers init, play and exit, additively loads the
 * map and records the content root. Init waits for the map's starting location, then resets the
 * model, seeds 50 instant villager breeds, builds the tile map, spawns the scientist at a random
 * university and wires the HUD. Play shows university education progress and, while unlocked,
 * steps villagers, mosquitoes, breeding and crowd avoidance. On zero life, a scoreboard either
 * reloads gameplay or returns to the main menu.
 */
using UnityEngine;
using RVO;

public class HumanAdventureSceneController : MonoState
{
	#region Definitions
	const int	STATE_INIT				= 0;
	const int	STATE_PLAY				= 1;
	const int	STATE_EXIT				= 2;
	#endregion

	#region Scene References
	private IngameHumanHUDGUI m_ingameHUD;
	public Transform SceneContent;
	public HumanBreedingController BreedingController;
	#endregion

	#region Private Members
	/// <summary>
	/// Chosen by the scoreboard buttons; Exit loads GamePlay when true and MainMenu otherwise.
	/// </summary>
	private bool m_isReplaying 	= false;
	/// <summary>
	/// Set by the pause button and cleared by the menu's resume button; apart from death, it is the
	/// only lock checked in Play.
	/// </summary>
	private bool m_isPausing	= false;
	#endregion
		
	#region Scene Initializer
	void Start()
	{
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
		GUIManager.SharedInstance.Show( GUIManager.GUINames.LoadingGUI );
		
		AddState(STATE_INIT, Init);
		AddState(STATE_PLAY, Play);
		AddState(STATE_EXIT, Exit);
		
		// Start loading selected scene
		Application.LoadLevelAdditive( GameContext.Instance.GamePlayModel.DestinationMapFile );
		
		// Store new content root
		GameContext.Instance.GamePlayModel.SceneContentRoot = SceneContent;
	}
	
	void Init()
	{
		// Until the loaded map provides StartingLocation, Init does nothing and no state change
		// happens.
		if (GameContext.Instance.GamePlayModel.StartingLocation != null)
		{
			// Reset whole game model
			GameContext.Instance.GamePlayModel.Reset();
			// Assigned after Reset, so the breeding model starts with InstantVillagerBreed at 50
			// rather than whatever Reset leaves there.
			GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed = 50;
			GameContext.Instance.GamePlayModel.BreedingModel.IsInstantMosquitoBreedPositionRandom = true;

			// Setup Tile Map
			GameContext.Instance.GamePlayModel.TileMap = new TileMap(GameContext.Instance.GamePlayModel.StartingLocation.transform.position,
			                                                       GameContext.Instance.GamePlayModel.StartingLocation.GroundObject,
			                                                       GameContext.Instance.GamePlayModel.StartingLocation.TerrainObject);
						
			// Universities must be collected here, because the player spawn just below picks one
			// at random.
			GameContext.Instance.GamePlayModel.TileMap.CollectTriggers();
			
			// Start Breeding Aedes on Tiles [Ground Objects only]
			BreedingController.enabled = true;
			
			// Spawn Player
			GameContext.Instance.GamePlayModel.PlayerScientist = PlayerScientistController.Spawn(
			    GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity().transform.localPosition
			);
			
			// Display HUD

			GUIManager.SharedInstance.Hide(GUIManager.GUINames.LoadingGUI, true); 
			m_ingameHUD = GUIManager.SharedInstance.Show( GUIManager.GUINames.IngameHumanHUDGUI) as IngameHumanHUDGUI;
			
			if (m_ingameHUD != null)
			{
				// Pause sets the lock and brings the in-game menu to the front. The menu's exit
				// leaves via Exit; resume hides the menu and releases the lock.
				m_ingameHUD.EventButtonPauseOnClick = delegate (IngameHumanHUDGUI sender) 
				{
					m_isPausing = true;
					
					IngameMenuGUI _ingameMenu =  GUIManager.SharedInstance.Show( GUIManager.GUINames.IngameMenuGUI) as IngameMenuGUI;
					GUIManager.SharedInstance.BringToFront(_ingameMenu);
					_ingameMenu.eventOnExitButtonClick = delegate (IngameMenuGUI guisender) 
					{
						ChangeState(STATE_EXIT); // go to menu
					};
					
					_ingameMenu.eventOnResumeButtonClick = delegate (IngameMenuGUI guisender) 
					{
						GUIManager.SharedInstance.Hide(GUIManager.GUINames.IngameMenuGUI, false);
						
						m_isPausing = false;
					};
				};
				
				// The three role buttons only forward to the scientist. The doctor button summons
				// a doctor, the scientist button a teacher and the exterminator button an
				// exterminator.
				m_ingameHUD.EventButtonDoctorOnClick = delegate(IngameHumanHUDGUI guisender) 
				{
					GameContext.Instance.GamePlayModel.PlayerScientist.SummonDoctor();
				};
				
				m_ingameHUD.EventButtonScientistOnClick = delegate(IngameHumanHUDGUI guisender) 
				{
					GameContext.Instance.GamePlayModel.PlayerScientist.SummonTeacher();
				};
				
				m_ingameHUD.EventButtonExterminatorOnClick = delegate(IngameHumanHUDGUI guisender) 
				{
					GameContext.Instance.GamePlayModel.PlayerScientist.SummonExterminator();
				};
				
				GUIManager.SharedInstance.GUIRoot.transform.GetComponent<HUDFPS>();
			}
			
			// Start Playing
			ChangeState(STATE_PLAY);
		}
	}
	
	void Play()
	{
		bool gameLock = m_isPausing;
		
		if (m_ingameHUD != null)
		{
			// While life stays at or below zero, every Play call re-shows the scoreboard, refills
			// it and rebinds its buttons. Score, best score and time are passed as 0; only kills
			// and spawned mosquitoes are filled in.
			if ( GameContext.Instance.GamePlayModel.PlayerModel.Life <= 0)
			{
				gameLock = true;
				// Show scoreboard
				ScoreBoardGUI mosquitoBoardGUI = GUIManager.SharedInstance.Show( GUIManager.GUINames.ScoreBoardGUI ) as ScoreBoardGUI;
				mosquitoBoardGUI.SetContent(0,0,0, GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers, GameContext.Instance.GamePlayModel.PlayerModel.SpawnedMosquitoes );
				
				// OK and Cancel both go straight to Exit and differ only in the replay flag.
				mosquitoBoardGUI.eventOnButtonOKClick = delegate (ScoreBoardGUI sender)
				{
					m_isReplaying = true;
					ChangeState(STATE_EXIT);
				};
				
				mosquitoBoardGUI.eventOnButtonCancelClick = delegate (ScoreBoardGUI sender)
				{
					m_isReplaying = false;
					ChangeState(STATE_EXIT);
				};
				
				GUIManager.SharedInstance.BringToFront( mosquitoBoardGUI );
			}
			else
			{
				m_ingameHUD.LabelQuantityMosquito.text = GameContext.Instance.GamePlayModel.AedesMinions.Count.ToString();
				m_ingameHUD.LabelQuantityHuman.text = GameContext.Instance.GamePlayModel.Villagers.Count.ToString();
				
				// A university is picked at random on each call, so with more than one university
				// the slider's target can change between frames.
				University	university = (University)GameContext.Instance.GamePlayModel.TileMap.GetRandomUniversity();
				float fLifeTime   = (float)university.EducationLevel / (float)GameContext.Instance.MasterDataModel.UniversityMaxEducationLevel;
				// Eases the slider toward the target instead of jumping, moving by the remaining
				// gap times Utils.TimeLinearScale(5). For example, from 0.2 toward 0.6 with a
				// scale of 0.1, it becomes 0.24.
				m_ingameHUD.SliderLifeTime.value += (fLifeTime - m_ingameHUD.SliderLifeTime.value)*Utils.TimeLinearScale(5f);
			}
			
		}
		
		GameContext.Instance.GamePlayModel.PlayerScientist.enabled = !gameLock;

		if (!gameLock)
		{
			// Controll Villagers
			int villagerCount = GameContext.Instance.GamePlayModel.Villagers.Count;
			
			// Backward iteration keeps RemoveAt from skipping entries. Deaths count as kills, but
			// unlike the mosquito scene they do not add to InstantVillagerBreed.
			for (int i=villagerCount-1; i >= 0; i--)
			{
				Villager obj = GameContext.Instance.GamePlayModel.Villagers[i];
				if (obj.IsDying)
				{
					obj.Kill();
					GameContext.Instance.GamePlayModel.Villagers.RemoveAt(i);
					
					// Gameplay updater
					++GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers;
				}
				else
				{
					obj.AttackNearbyAedesMinions();
					obj.PreachNearbyVillagersAsTeacher();
					obj.HealNearbyVillagersAsDoctor();
				}
			}
			
			// Aedes Minions Controller
			villagerCount = GameContext.Instance.GamePlayModel.AedesMinions.Count;
			// Mosquitoes whose Age has reached zero or below are killed and removed; the others
			// attack nearby villagers.
			for (int i=villagerCount-1; i >= 0; i--)
			{
				AedesMinion obj = GameContext.Instance.GamePlayModel.AedesMinions[i];
				if (obj.Age <= 0)
				{
					obj.Kill();
					GameContext.Instance.GamePlayModel.AedesMinions.RemoveAt(i);
				}
				else
				{
					obj.AttackNearbyVillagers();
				}
			}
			
			// Breeding Controller
			BreedingController.UpdateBreeding();

			// Every remaining villager calls SetColliding before the RVO simulator advances by
			// this frame's delta time.
			foreach (Villager obj in GameContext.Instance.GamePlayModel.Villagers)
			{
				obj.SetColliding();
			}
			
			Simulator.Instance.setTimeStep(Time.deltaTime);
			Simulator.Instance.doStep ();

			// Post Events
			Singleton<EventsModel>.Instance.CheckEvents();
		}
	}
	
	void Exit()
	{
		// Hides every GUI before switching scenes; unlike the mosquito scene's Exit, it neither
		// resets events nor saves the score.
		GUIManager.SharedInstance.HideAll(true);
		Application.LoadLevel(m_isReplaying? "GamePlay" : "MainMenu");
	}
		
	#endregion
}
