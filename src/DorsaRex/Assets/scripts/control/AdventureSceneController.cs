/*
 * Runs the mosquito-side adventure scene as a small state machine: Start registers the init, play,
 * before-exit and exit handlers, additively loads the chosen map and records the content root.
 * Init waits until the map has supplied a starting location. It then resets the shared game model,
 * builds the tile map, collects spawners, spawns the player, wires the HUD and pause menu, and
 * switches to play. Play locks gameplay while the game is paused, frozen or the player is dead;
 * otherwise it updates villagers, mosquitoes, breeding, item spawning and crowd avoidance. When
 * life reaches zero, a scoreboard chooses between replaying through BeforeExit and returning to
 * the menu through Exit.
 */
using UnityEngine;
using RVO;

public class AdventureSceneController : MonoState
{
	#region Definitions
	const int STATE_INIT = 0;
	const int STATE_PLAY = 1;
	const int	STATE_EXIT   = 2;

	/// <summary>
	/// State IDs need not follow handler order; BEFORE_EXIT is numbered after EXIT, and its only
	/// job is to hide all GUIs before handing over to EXIT.
	/// </summary>
	const int STATE_BEFORE_EXIT = 3;
	#endregion
	
	#region Scene References
	private IngameHUDGUI m_ingameHUD;
	public Transform SceneContent;
	public AedesBreedingController BreedingController;
	public ItemsSpawnerController ItemsSpawnerController = null;
	#endregion

	#region Private Members
	/// <summary>
	/// Set only by the scoreboard OK button; Exit reads it to load GamePlay instead of MainMenu.
	/// </summary>
	private bool m_isReplaying = false;
	/// <summary>
	/// True while the pause menu is open; it locks gameplay in Play until the menu's resume button
	/// clears it.
	/// </summary>
	private bool m_isPausing = false;
	private float m_fExitTimeOut;
    /// <summary>
    /// Keeps BringToFront from running again while the scoreboard stays up across repeated Play
    /// calls after death; either scoreboard button clears it.
    /// </summary>
    private bool m_bIsScoreShow;
	#endregion

	#region Scene Initializer
	void Start()
	{
        // Frees assets and memory left from the previous scene before the map is loaded on top of
        // this one.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        GUIManager.SharedInstance.Show( GUIManager.GUINames.LoadingGUI );
		
		AddState(STATE_INIT, Init);
		AddState(STATE_PLAY, Play);
		
        AddState(STATE_BEFORE_EXIT, BeforeExit);
		AddState(STATE_EXIT, Exit);
		
		// Start loading selected scene
		Application.LoadLevelAdditive( GameContext.Instance.GamePlayModel.DestinationMapFile );
		
		// Store new content root
		GameContext.Instance.GamePlayModel.SceneContentRoot = SceneContent;
	}
	
	void Init()
	{
        // StartingLocation comes from the additively loaded map; while it is null Init does
        // nothing and no state change happens, so setup waits for the map content.
        if (GameContext.Instance.GamePlayModel.StartingLocation != null)
        {
			// Reset whole game model
			GameContext.Instance.GamePlayModel.Reset();
			GameContext.Instance.GamePlayModel.BreedingModel.IsInstantMosquitoBreedPositionRandom = true;
			
			// Setup Tile Map
			GameContext.Instance.GamePlayModel.TileMap = new TileMap(GameContext.Instance.GamePlayModel.StartingLocation.transform.position,
                                                                   GameContext.Instance.GamePlayModel.StartingLocation.GroundObject,
                                                                   GameContext.Instance.GamePlayModel.StartingLocation.TerrainObject);

            // Waypoints, houses and universities are gathered here, before anything asks the tile
            // map for a random one.
            GameContext.Instance.GamePlayModel.TileMap.CollectTriggers();
			
			// Start Breeding Aedes on Tiles [Ground Objects only]
			BreedingController.enabled = true;
            
            // Spawner arrays are filled once here; UpdateSpawning in Play indexes into them.
            ItemsSpawnerController.CollectSpawners();

			// Spawn Player
            if (GameContext.Instance.GamePlayModel.DestinationPositionFixed)
            {
                // A fixed destination overrides the map's starting location as the spawn point.
                GameContext.Instance.GamePlayModel.Player = PlayerController.Spawn(GameContext.Instance.GamePlayModel.DestinationPosition);
            }
            else
            {
                GameContext.Instance.GamePlayModel.Player = PlayerController.Spawn(GameContext.Instance.GamePlayModel.StartingLocation.transform.position);
            }


			// Display HUD

			GUIManager.SharedInstance.Hide( GUIManager.GUINames.LoadingGUI, true);
			m_ingameHUD = (IngameHUDGUI)GUIManager.SharedInstance.Show( GUIManager.GUINames.IngameHUDGUI);
			
			if (m_ingameHUD != null)
			{
				// The pause handler is also invoked from Play on Escape. It sets the pause lock
				// and shows the in-game menu on top. The menu's exit button leaves without
				// touching the replay flag, and resume hides the menu and releases the lock.
				m_ingameHUD.EventButtonPauseOnClick = delegate (IngameHUDGUI sender) 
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
			
				GUIManager.SharedInstance.GUIRoot.transform.GetComponent<HUDFPS>();
			}

			// Start Playing
			Singleton<EventsModel>.Instance.AppearTutorial.IsSatisfied = true;
			ChangeState(STATE_PLAY);
        }
    }

    private void CalculateScore()
    {
        // Score is whole seconds of play times 10, plus 5 per villager killed and 2 per mosquito
        // spawned; the cast truncates play time before the multiply. Example: 30.7 s, 12 kills and
        // 40 mosquitoes give 300 + 60 + 80 = 440.
        int currentScore = (int)GameContext.Instance.GamePlayModel.PlayerModel.GamePlayTime * 10;
        currentScore += GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers * 5;
        currentScore += GameContext.Instance.GamePlayModel.PlayerModel.SpawnedMosquitoes * 2;
        GameContext.Instance.GamePlayModel.PlayerModel.MosquitoScore = currentScore;
    }
	
	void Play()
	{
		// Player Input
		
		if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && m_ingameHUD != null)
		{
			// Escape goes through the same delegate as the HUD pause button, so both paths open
			// the menu the same way.
			m_ingameHUD.EventButtonPauseOnClick(m_ingameHUD);
		}

		// Checker

		bool gameLock = m_isPausing || GameContext.Instance.GamePlayModel.PlayerModel.FreezeGame;
		
		if (m_ingameHUD != null)
		{
			// This branch runs on every Play call while life stays at or below zero. Each time,
			// the score is recomputed, the scoreboard is shown and refilled, and its button
			// handlers are reassigned.
			if ( GameContext.Instance.GamePlayModel.PlayerModel.Life <= 0)
			{
				gameLock = true;
                CalculateScore();
				// Show scoreboard
				ScoreBoardGUI mosquitoBoardGUI = GUIManager.SharedInstance.Show( GUIManager.GUINames.ScoreBoardGUI ) as ScoreBoardGUI;
                mosquitoBoardGUI.SetContent(GameContext.Instance.GamePlayModel.PlayerModel.MosquitoScore, GameContext.Instance.GamePlayModel.PlayerModel.BestMosquitoScore, GameContext.Instance.GamePlayModel.PlayerModel.GamePlayTime, GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers, GameContext.Instance.GamePlayModel.PlayerModel.SpawnedMosquitoes);
				
				mosquitoBoardGUI.eventOnButtonOKClick = delegate (ScoreBoardGUI sender)
				{
                    // Replay path: it goes through BeforeExit, which hides every GUI before Exit
                    // loads the gameplay scene again.
                    m_fExitTimeOut = 2f;
					m_isReplaying = true;
                    m_bIsScoreShow = false;
                    ChangeState(STATE_BEFORE_EXIT);
				};
				
				mosquitoBoardGUI.eventOnButtonCancelClick = delegate (ScoreBoardGUI sender)
				{
                    // Cancel skips BeforeExit and goes straight to Exit, which loads the main
                    // menu.
                    m_fExitTimeOut = 0f;
					m_isReplaying = false;
                    m_bIsScoreShow = false;
                    ChangeState(STATE_EXIT);
				};
                if (!m_bIsScoreShow)
                {
                    m_bIsScoreShow = true;
				    GUIManager.SharedInstance.BringToFront( mosquitoBoardGUI );
                }
			}
			else
			{
				m_ingameHUD.LabelQuantityMosquito.text = GameContext.Instance.GamePlayModel.AedesMinions.Count.ToString();
				m_ingameHUD.LabelQuantityVictim.text = GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers.ToString();
				
				// Boosting power

				if (GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower > 0)
				{
					m_ingameHUD.LabelBoosterDesc.text = string.Format( Localization.Get("Common.ItemEffect"),
					                                             GameContext.Instance.GamePlayModel.PlayerModel.BoostingPower,
					                                             GameContext.Instance.GamePlayModel.PlayerModel.BoostingTime/1000);
				}
				else
				{
					m_ingameHUD.LabelBoosterDesc.text = string.Empty;
				}

				// Life Time
				float maxLifeTime = PlayerModel.MAX_LIFE/1000;
				float curLifeTime = GameContext.Instance.GamePlayModel.PlayerModel.Life/1000;
				// Remaining life as a fraction of the maximum, clamped to 0..1 for the slider. For
				// example, half of MAX_LIFE left gives 0.5, and negative life shows 0.
				float fLifeTime   =  Mathf.Clamp( curLifeTime/maxLifeTime, 0f, 1f );
				m_ingameHUD.SliderLifeTime.value = fLifeTime;
			}
			
		}
		
		// Disabling the player component stops its updates while the game is paused, frozen or the
		// player is dead.
		GameContext.Instance.GamePlayModel.Player.enabled = !gameLock;
		
		if (!gameLock)
		{
			// Controll Villagers
			int villagerCount = GameContext.Instance.GamePlayModel.Villagers.Count;
			// Walking backwards lets RemoveAt drop a dead villager without skipping the next one.
			// Each death counts as a kill and also adds one to the breeding model's
			// InstantVillagerBreed.
			for (int i=villagerCount-1; i >= 0; i--)
			{
				Villager obj = GameContext.Instance.GamePlayModel.Villagers[i];
				if (obj.IsDying)
				{
					obj.Kill();
					GameContext.Instance.GamePlayModel.Villagers.RemoveAt(i);
					
					// Gameplay updater
					++GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers;
					
					// Induce aedes
					++GameContext.Instance.GamePlayModel.BreedingModel.InstantVillagerBreed;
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
            // Same backward removal for mosquitoes: those whose Age has run down to zero or below
            // are killed and removed, and the rest attack nearby villagers.
            for(int i=villagerCount-1; i >= 0; i--)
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

            ItemsSpawnerController.UpdateSpawning();

			// SetColliding runs on every surviving villager before the RVO simulator is advanced
			// by this frame's delta time.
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


    void BeforeExit()
    {
        // Hides every GUI, then hands over to Exit in the same call.
        GUIManager.SharedInstance.HideAll(true);
        ChangeState(STATE_EXIT);
    }

	void Exit()
	{
		// Event state is reset and the score saved before the next scene loads. m_isReplaying
		// picks GamePlay for a replay and MainMenu otherwise; this method does not hide GUIs
		// itself.
		Singleton<EventsModel>.Instance.Reset();
		MonoSingleton<ConfigurationController>.Instance.SaveScore ();
		Application.LoadLevel(m_isReplaying? "GamePlay" : "MainMenu");
	}
	#endregion
}
