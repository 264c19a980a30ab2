using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Event condition which is set to true when a condition(s) is satisfied
/// </summary>
public class EventCondition
{
	/// <summary>
	/// These ids are matched in EventsModel.UpdateShowEventGUI and must stay unique.
	/// </summary>
	public const int EVENT_TEACHER_ID = 0;
	public const int EVENT_DOCTOR_ID = 1;
	public const int EVENT_EXTERMINATOR_ID = 2;
	public const int EVENT_SCIENTIST_ID = 3;
	public const int EVENT_VICTIM_ID = 4;
	public const int EVENT_FLOWER_ID = 5;
	public const int EVENT_DENGUE_ID = 6;
	public const int EVENT_MOSQUITO_ID = 7;
	public const int EVENT_BLOODSUCKING_ID = 8;
	public const int EVENT_WOLBACHIA_ID = 9;
	public const int EVENT_TUTORIAL_ID = 10;

    /// <summary>
    /// true when it's satisfied.
    /// </summary>
    public bool IsSatisfied;
    /// <summary>
    /// id enumerated by event type.
    /// </summary>
    public int Id;
    /// <summary>
    /// flag for first time shot
    /// </summary>
    public bool IsFirstTime = true;
    /// <summary>
    /// The attached object.
    /// </summary>
    public GameObject AttachedObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="EventCondition"/> class.
    /// </summary>
    /// <param name="iID">The event id.</param>
    public EventCondition(int iID)
    {
        Id = iID;
    }

    /// <summary>
    /// Reset this instance for reinitialization.
    /// </summary>
    public void Reset()
    {
        // IsFirstTime returns to true, so one-shot warnings can fire again after a reset.
        IsSatisfied = false;
        IsFirstTime = true;
    }
}

/// <summary>
/// Events model to  check whether the event is satisfied and shows it.
/// </summary>
public class EventsModel : Singleton<EventsModel>
{
    #region Constants
    /// <summary>
    /// Enemy description indices shown in the warning GUI.
    /// </summary>
    private const int ENEMY_DESCRIPTION_TEACHER = 0;
    /// <summary>
    /// These indices follow their own order, not the EventCondition ids. They are passed to
    /// MasterDataModel.GetEnemyDescription.
    /// </summary>
    private const int ENEMY_DESCRIPTION_DOCTOR = 1;
    private const int ENEMY_DESCRIPTION_SCIENTIST = 2;
    private const int ENEMY_DESCRIPTION_EXTERMINATOR = 3;
    private const int ENEMY_DESCRIPTION_WOLBACHIA = 4;

    /// <summary>
    /// Fact description indices shown in the science fact GUI.
    /// </summary>
    private const int FACT_DESCRIPTION_VICTIM = 0;
    private const int FACT_DESCRIPTION_COLLECT = 1;
    private const int FACT_DESCRIPTION_DENGUE_VIRUS = 2;
    private const int FACT_DESCRIPTION_AEDES_ABILITY = 3;
    private const int FACT_DESCRIPTION_BLOOD_SUCKING = 4;
    #endregion

    #region Properties
    /// <summary>
    /// Teacher
    /// </summary>
	public EventCondition AppearTeacher = new EventCondition(EventCondition.EVENT_TEACHER_ID);
    /// <summary>
    /// Doctor
    /// </summary>
	public EventCondition AppearDoctor = new EventCondition(EventCondition.EVENT_DOCTOR_ID);
    /// <summary>
    /// Exterminator
    /// </summary>
	public EventCondition AppearExterminator = new EventCondition(EventCondition.EVENT_EXTERMINATOR_ID);
    /// <summary>
    /// Scientist
    /// </summary>
	public EventCondition AppearScientist = new EventCondition(EventCondition.EVENT_SCIENTIST_ID);
    /// <summary>
    /// Victim
    /// </summary>
	public EventCondition AppearVictim = new EventCondition(EventCondition.EVENT_VICTIM_ID);
    /// <summary>
    /// Flower
    /// </summary>
	public EventCondition AppearFlower = new EventCondition(EventCondition.EVENT_FLOWER_ID);
    /// <summary>
    /// Dengue
    /// </summary>
	public EventCondition AppearDengue = new EventCondition(EventCondition.EVENT_DENGUE_ID);
    /// <summary>
    /// Mosquito
    /// </summary>
	public EventCondition AppearMosquito = new EventCondition(EventCondition.EVENT_MOSQUITO_ID);
    /// <summary>
    /// BloodSucking
    /// </summary>
	public EventCondition AppearBloodSucking = new EventCondition(EventCondition.EVENT_BLOODSUCKING_ID);
    /// <summary>
    /// Wolbachia
    /// </summary>
	public EventCondition AppearWolbachia = new EventCondition(EventCondition.EVENT_WOLBACHIA_ID);
	/// <summary>
	/// Tutorial
	/// </summary>
	public EventCondition AppearTutorial = new EventCondition(EventCondition.EVENT_TUTORIAL_ID);
    #endregion

    #region Fields
    /// <summary>
    /// The current activated index.
    /// </summary>
    private int m_CurrentActivatedIndex;

    /// <summary>
    /// The index cheat is used for active the cheat trough O key.
    /// </summary>
	private int m_indexCheat;

    /// <summary>
    /// The list of events activated.
    /// </summary>
    private List<EventCondition> m_listEventNeedShowGUI = new List<EventCondition>();

    /// <summary>
    /// The debug cheat.
    /// </summary>
    private CheatDebug m_debugCheat;
    #endregion
    
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EventsModel"/> class.
    /// </summary>
	public EventsModel()
	{
        // CheatDebug is a struct, so Reset can write its fields without allocating it first.
        Reset();
	}

    #endregion
    #region Methods

    /// <summary>
    /// Reset this instance by reinitializing all values.
    /// </summary>
    public void Reset()
    {
        m_debugCheat.IsActiveFirstVictim = false;
        m_debugCheat.IsActiveDoctor = false;
        m_debugCheat.IsActiveTeacher = false;
        m_debugCheat.IsActiveExterminator = false;
        m_debugCheat.IsActiveScientist = false;
        m_debugCheat.IsActiveFirstFlower = false;
        m_debugCheat.IsActiveFirstVirus = false;
        m_debugCheat.IsActiveFirstMosquito = false;
        m_debugCheat.IsActiveWolbachia = false;

        AppearTeacher.Reset();
        AppearDoctor.Reset();
        AppearExterminator.Reset();
        AppearScientist.Reset();
        AppearVictim.Reset();
        AppearFlower.Reset();
        AppearDengue.Reset();
        AppearMosquito.Reset();
        AppearBloodSucking.Reset();
        AppearWolbachia.Reset();
		AppearTutorial.Reset();
        // Restarts the cheat cycle at the first-victim flag.
        m_indexCheat = 0;
        m_CurrentActivatedIndex = 0;
    }

    /// <summary>
    /// Checks the events.
    /// </summary>
    public void CheckEvents()
    {
        //no player yet, nothing to check
        if (GameContext.Instance.GamePlayModel.Player == null)
            return;

        //activate the cheat
        if (Input.GetKeyDown(KeyCode.O))
        {
            // Each O press arms the next flag in turn: victim, teacher, scientist, doctor,
            // exterminator, flower, virus, mosquito, wolbachia. The tenth press starts over.
            switch (m_indexCheat)
            {
                case 0:
                    m_debugCheat.IsActiveFirstVictim = true;
                    break;
                case 1:
                    m_debugCheat.IsActiveTeacher = true;
                    break;
                case 2:
                    m_debugCheat.IsActiveScientist = true;
                    break;
                case 3:
                    m_debugCheat.IsActiveDoctor = true;
                    break;
                case 4:
                    m_debugCheat.IsActiveExterminator = true;
                    break;
                case 5:
                    m_debugCheat.IsActiveFirstFlower = true;
                    break;
                case 6:
                    m_debugCheat.IsActiveFirstVirus = true;
                    break;
                case 7:
                    m_debugCheat.IsActiveFirstMosquito = true;
                    break;
                case 8:
                    m_debugCheat.IsActiveWolbachia = true;
                    break;
            }
            m_indexCheat = (m_indexCheat + 1) % 9;
        }

		//check tutorial first
		if (AppearTutorial.IsSatisfied && AppearTutorial.IsFirstTime
			&& GameContext.Instance.GamePlayModel.PlayerModel.EnableTutorial > 0)
		{
			// The tutorial is queued at most once per reset, and only while the tutorial is
			// enabled. It is queued before any warning raised in the same call, so it is shown
			// first.
			if (AppearTutorial.IsSatisfied)
			{
				AppearTutorial.IsFirstTime = false;
				m_listEventNeedShowGUI.Add (AppearTutorial);
			}
		}

		//check first villager death
        if (!AppearVictim.IsSatisfied)
        {
			// Victim latches: once satisfied it is never re-evaluated, and IsFirstTime is cleared
			// even when warnings are disabled.
			AppearVictim.IsSatisfied = GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers >= 1;
			AppearVictim.IsSatisfied = AppearVictim.IsSatisfied || m_debugCheat.IsActiveFirstVictim; 
			if (AppearVictim.IsSatisfied)
			{
				AppearVictim.IsFirstTime = false;
				if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
				{
					m_listEventNeedShowGUI.Add(AppearVictim);
				}
			}
        }

		//teacher appears when aedes count reaches initial count + 2
		if (!AppearTeacher.IsSatisfied)
		{
			// Example: with InitialAedesMinionsCount 3, the teacher needs 5 minions. The outer
			// check latches it, so the warning and the forced spawn happen only once.
			AppearTeacher.IsSatisfied = GameContext.Instance.GamePlayModel.AedesMinions.Count >= GameContext.Instance.MasterDataModel.InitialAedesMinionsCount + 2;
			AppearTeacher.IsSatisfied = AppearTeacher.IsSatisfied || m_debugCheat.IsActiveTeacher; // cheat
			if (AppearTeacher.IsSatisfied)
			{
				if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
				{
					m_listEventNeedShowGUI.Add(AppearTeacher);
				}

                // make the teacher immidiatly appear

				if (AedesBreedingController.Instance != null)
				{
					// Zeroing the timeout lets the next UpdateBreeding teacher check pass without
					// waiting out the random interval.
					AedesBreedingController.Instance.TeacherSpawnTimeOut = 0;
				}
			}
		}


		//2 people died, exterminator
		AppearExterminator.IsSatisfied = GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers >= 2;
		// Exterminator, doctor and scientist are recomputed on every call. A result that comes
		// only from the cheat lasts one call, because these cheat flags are cleared at the end.
		// IsFirstTime limits the warning and the forced spawn to once.
		AppearExterminator.IsSatisfied = AppearExterminator.IsSatisfied || m_debugCheat.IsActiveExterminator;
		if (AppearExterminator.IsSatisfied && AppearExterminator.IsFirstTime)
		{
			AppearExterminator.IsFirstTime = false;
			if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
			{
				m_listEventNeedShowGUI.Add(AppearExterminator);
			}

            // make the exterminator immidiatly appear

			if (AedesBreedingController.Instance != null)
			{
				AedesBreedingController.Instance.ExterminatorSpawnTimeOut = 0;
			}
		}

		//2 people died, doctor
		AppearDoctor.IsSatisfied = GameContext.Instance.GamePlayModel.PlayerModel.KilledVillagers >= 2;
		AppearDoctor.IsSatisfied = AppearDoctor.IsSatisfied || m_debugCheat.IsActiveDoctor;
		if (AppearDoctor.IsSatisfied && AppearDoctor.IsFirstTime)
		{
			AppearDoctor.IsFirstTime = false;
			if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
			{
				m_listEventNeedShowGUI.Add(AppearDoctor);
			}

            // make the doctor immidiatly appear

			if (AedesBreedingController.Instance != null)
			{
				AedesBreedingController.Instance.DoctorSpawnTimeOut = 0;
			}
		}

		// scientist appear based on masterdata (default aedes count + 1)
		AppearScientist.IsSatisfied = GameContext.Instance.GamePlayModel.AedesMinions.Count >= GameContext.Instance.MasterDataModel.InitialAedesMinionsCount + 1;
		AppearScientist.IsSatisfied = AppearScientist.IsSatisfied || m_debugCheat.IsActiveScientist;
		if (AppearScientist.IsSatisfied && AppearScientist.IsFirstTime)
		{
			AppearScientist.IsFirstTime = false;
			if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
			{
				m_listEventNeedShowGUI.Add(AppearScientist);
			}

            // make the scientist immidiatly appear

			if (AedesBreedingController.Instance != null)
			{
				AedesBreedingController.Instance.ScientistSpawnTimeOut = 0;
			}
		}

        //show wolbachia skill, call this first before aedes specific skill
        AppearWolbachia.IsSatisfied = AppearWolbachia.IsSatisfied || m_debugCheat.IsActiveWolbachia;  //cheat
		// Nothing here derives Wolbachia from game state. It becomes true from outside or through
		// the cheat, and the OR keeps it latched.
		if (AppearWolbachia.IsSatisfied && AppearWolbachia.IsFirstTime)
        {
            AppearWolbachia.IsFirstTime = false;
            if (GameContext.Instance.GamePlayModel.PlayerModel.EnableEnemyWarning > 0)
            {
                m_listEventNeedShowGUI.Add(AppearWolbachia);
            }
        }

		// With science facts disabled, these conditions are not evaluated at all. A pending one is
		// queued on the first call after they are enabled.
		if (GameContext.Instance.GamePlayModel.PlayerModel.EnableScienceFact > 0)
		{
			//collect flower
			AppearFlower.IsSatisfied = AppearFlower.IsSatisfied || m_debugCheat.IsActiveFirstFlower;
			if (AppearFlower.IsSatisfied && AppearFlower.IsFirstTime)
			{
				AppearFlower.IsFirstTime = false;
				if (AppearFlower.IsSatisfied)
				{
					m_listEventNeedShowGUI.Add(AppearFlower);
				}
			}

			// attack a villager, triggered in scientist's {IsSkeptical is true}
			if (!AppearBloodSucking.IsSatisfied)
			{
				// This becomes satisfied once other code clears IsFirstTime. AttachedObject must
				// hold a Villager by then, because the OK handler attacks it.
				AppearBloodSucking.IsSatisfied = !AppearBloodSucking.IsFirstTime;
				if (AppearBloodSucking.IsSatisfied)
				{
					m_listEventNeedShowGUI.Add(AppearBloodSucking);
				}
			}

			//Explanation why we can die by aedes bites, spawned when villager dies by aedes bites
			if (!AppearDengue.IsSatisfied)
			{
				// Same pattern: outside code clears IsFirstTime to request this fact, and the
				// cheat can also force it.
				AppearDengue.IsSatisfied = !AppearDengue.IsFirstTime;
				AppearDengue.IsSatisfied = AppearDengue.IsSatisfied || m_debugCheat.IsActiveFirstVirus;
				if (AppearDengue.IsSatisfied)
				{
					m_listEventNeedShowGUI.Add(AppearDengue);
				}
			}
			//trigger first ability on wolbachia skill, called spawn mosquito
			if (!AppearMosquito.IsSatisfied)
			{
				AppearMosquito.IsSatisfied = !AppearMosquito.IsFirstTime;
				AppearMosquito.IsSatisfied = AppearMosquito.IsSatisfied || m_debugCheat.IsActiveFirstMosquito;
				if (AppearMosquito.IsSatisfied)
				{
					m_listEventNeedShowGUI.Add(AppearMosquito);
				}
			}
		}
        UpdateShowEventGUI();

        // Only the first five cheat flags are cleared here. Flower, virus, mosquito and wolbachia
        // stay armed until Reset.
        m_debugCheat.IsActiveFirstVictim = false;
        m_debugCheat.IsActiveDoctor = false;
        m_debugCheat.IsActiveTeacher = false;
        m_debugCheat.IsActiveExterminator = false;
        m_debugCheat.IsActiveScientist = false;
    }

    /// <summary>
    /// Updates the show event GUI by iterating over the list of GUI that needs to be shown.
    /// </summary>
    private void UpdateShowEventGUI()
    {
        // Queued events are handled one at a time, in order. The index advances only from the
        // GUI's OK or close callback, so each call keeps targeting the same event until the player
        // dismisses it.
        if (m_CurrentActivatedIndex < m_listEventNeedShowGUI.Count)
        {
            EventCondition currentEvent = m_listEventNeedShowGUI[m_CurrentActivatedIndex];

            switch (currentEvent.Id)
            {
			case EventCondition.EVENT_TEACHER_ID:
                    {
                        WarningEnemyGUI wgui = (WarningEnemyGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.WarningEnemyGUI);
						wgui.SetContent(MasterDataModel.GetEnemyDescription(ENEMY_DESCRIPTION_TEACHER));
                        wgui.eventOnButtonOKClick = delegate(WarningEnemyGUI sender)
                        {
                            ++m_CurrentActivatedIndex;
                        };
                    }
                    break;
				case EventCondition.EVENT_SCIENTIST_ID:
					{
						WarningEnemyGUI wgui = (WarningEnemyGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.WarningEnemyGUI);
						wgui.SetContent(MasterDataModel.GetEnemyDescription(ENEMY_DESCRIPTION_SCIENTIST));
						wgui.eventOnButtonOKClick = delegate(WarningEnemyGUI sender)
						{
							++m_CurrentActivatedIndex;
						};
					}
					break;
				case EventCondition.EVENT_DOCTOR_ID:
				    {
				        WarningEnemyGUI wgui = (WarningEnemyGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.WarningEnemyGUI);
						wgui.SetContent(MasterDataModel.GetEnemyDescription(ENEMY_DESCRIPTION_DOCTOR));
				        wgui.eventOnButtonOKClick = delegate(WarningEnemyGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_EXTERMINATOR_ID:
				    {
				        WarningEnemyGUI wgui = (WarningEnemyGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.WarningEnemyGUI);
						wgui.SetContent(MasterDataModel.GetEnemyDescription(ENEMY_DESCRIPTION_EXTERMINATOR));
						wgui.eventOnButtonOKClick = delegate(WarningEnemyGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_VICTIM_ID:
				    {
						ScienceFactGUI sgui = (ScienceFactGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.ScienceFactGUI);
						sgui.SetContent(MasterDataModel.GetFactDescription(FACT_DESCRIPTION_VICTIM));
						sgui.eventOnButtonOKClick = delegate(ScienceFactGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_FLOWER_ID:
				    {
						ScienceFactGUI sgui = (ScienceFactGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.ScienceFactGUI);
						sgui.SetContent(MasterDataModel.GetFactDescription(FACT_DESCRIPTION_COLLECT));
				        sgui.eventOnButtonOKClick = delegate(ScienceFactGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_DENGUE_ID:
				    {
						ScienceFactGUI sgui = (ScienceFactGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.ScienceFactGUI);
						sgui.SetContent(MasterDataModel.GetFactDescription(FACT_DESCRIPTION_DENGUE_VIRUS));
				        sgui.eventOnButtonOKClick = delegate(ScienceFactGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_MOSQUITO_ID:
				    {
						ScienceFactGUI sgui = (ScienceFactGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.ScienceFactGUI);
						sgui.SetContent(MasterDataModel.GetFactDescription(FACT_DESCRIPTION_AEDES_ABILITY));
				        sgui.eventOnButtonOKClick = delegate(ScienceFactGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_BLOODSUCKING_ID:
				    {
						ScienceFactGUI sgui = (ScienceFactGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.ScienceFactGUI);
						sgui.SetContent(MasterDataModel.GetFactDescription(FACT_DESCRIPTION_BLOOD_SUCKING));
				        sgui.eventOnButtonOKClick = delegate(ScienceFactGUI sender)
				        {
				            // Dismissing the blood-sucking fact makes the player attack the
				            // attached villager, then drops the reference.
				            GameContext.Instance.GamePlayModel.Player.KamikazeAttack(AppearBloodSucking.AttachedObject.GetComponent<Villager>());
				            AppearBloodSucking.AttachedObject = null;
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
				case EventCondition.EVENT_WOLBACHIA_ID:
				    {
						WarningEnemyGUI sgui = (WarningEnemyGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.WarningEnemyGUI);
						sgui.SetContent(MasterDataModel.GetEnemyDescription(ENEMY_DESCRIPTION_WOLBACHIA));
				        sgui.eventOnButtonOKClick = delegate(WarningEnemyGUI sender)
				        {
				            ++m_CurrentActivatedIndex;
				        };
				    }
				    break;
			case EventCondition.EVENT_TUTORIAL_ID:
				{
					// The tutorial takes no content index and advances on close rather than on OK.
					TutorialGUI sgui = (TutorialGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.TutorialGUI);
					sgui.eventOnClose = delegate(TutorialGUI sender)
					{
						++m_CurrentActivatedIndex;
					};
				}
				break;
            }
        }
        else
        {
            // Once every queued event has been dismissed, the queue is emptied and the index
            // restarts at 0.
            m_listEventNeedShowGUI.Clear();
            m_CurrentActivatedIndex = 0;
        }
    }

    #endregion
    #region Nested
    /// <summary>
    /// Struct only used for cheat debug.
    /// </summary>
    struct CheatDebug
    {
        /// <summary>
        /// The is active first victim.
        /// </summary>
        public bool IsActiveFirstVictim;
        /// <summary>
        /// The is active doctor.
        /// </summary>
        public bool IsActiveDoctor;
        /// <summary>
        /// The is active teacher.
        /// </summary>
        public bool IsActiveTeacher;
        /// <summary>
        /// The is active exterminator.
        /// </summary>
        public bool IsActiveExterminator;
        /// <summary>
        /// The is active scientist.
        /// </summary>
        public bool IsActiveScientist;
        /// <summary>
        /// The is active first flower.
        /// </summary>
        public bool IsActiveFirstFlower;
        /// <summary>
        /// The is active first virus.
        /// </summary>
        public bool IsActiveFirstVirus;
        /// <summary>
        /// The is active first mosquito.
        /// </summary>
        public bool IsActiveFirstMosquito;
        /// <summary>
        /// The is active wolbachia.
        /// </summary>
        public bool IsActiveWolbachia;
    }
    
    #endregion
}
