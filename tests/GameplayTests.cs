/*
 * Plays the game through the Play helper, one player action per test, starting from the MainMenu
 * scene unless a test goes on into play. Each test builds a Play inside a using block, so its
 * temporary PlayerPrefs file is deleted at the end. Play.Do runs text commands and fails on any
 * "error:" output. Its return value and Play.Last are the game's status line. That line lists the
 * scene, the open GUIs with the topmost first, and counters such as life, villagers, mosquitoes
 * and frozen. Models and views are read back through GameContext, Play.Find and the static UI
 * lists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One short test for each thing a player does, played from the scene a player starts in.
public class GameplayTests
{
	[Fact]
	public void StartShowsTheMainMenuWithTheSavedSettingsAndInitialisesAds()
	{
		// Play turns the spaces into line breaks, so the prefs file starts with one setting per
		// line.
		using (Play play = new Play("EnableEnglish=0 MosquitoScore=42"))
		{
			// Nothing has been run yet, so Last is null and the status comes straight from the
			// game.
			Assert.Contains("gui: MainMenuGUI", play.Last ?? Game.Status());
			Assert.Equal(0, play.Player.EnableEnglish);
			Assert.Equal(42, play.Player.BestMosquitoScore);
			// Play.Start resets the language to English, so Vietnamese here can only come from the
			// saved EnableEnglish=0.
			Assert.Equal("Vietnamese", Localization.language);
			Assert.Equal("Arial", MenuFont());
			// Play.Start cleared this flag by reflection before the game was built, so true means
			// starting the game set it.
			Assert.True(UnityEngine.Advertisements.Advertisement.isInitialized);
			// A click with no target is expected to answer with text that starts with "commands:"
			// and not to act.
			Assert.StartsWith("commands:", play.Game.Run("click"));
		}
	}

	[Fact]
	public void MainMenuSettingsAreSavedAndThereAfterARestart()
	{
		using (Play play = new Play())
		{
			// Toggles only take effect once the menu has loaded the settings after about 1.2
			// seconds (see MainMenuTogglesOnlySaveOnceTheSettingsAreLoaded).
			play.Do("seconds 1.2");
			Assert.Equal("Comic", MenuFont());
			// With empty prefs the menu starts in English with the Comic font, so toggle 2 is the
			// language and turning it off gives Arial.
			play.Do("toggle MainMenuGUI 2 off");
			Assert.Equal("Arial", MenuFont());
			play.Do("toggle MainMenuGUI 2 on");
			Assert.Equal("Comic", MenuFont());
			// Toggles 1, 2 and 5 are sound, English and the enemy warning, as the asserts after
			// the restart show.
			play.Do("toggle MainMenuGUI 1 off", "toggle MainMenuGUI 2 off", "toggle MainMenuGUI 5 off");
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal("Vietnamese", Localization.language);
			// Compares a real translation, so a changed language name with an unchanged text table
			// would still fail.
			Assert.Equal("Vietnamese", Localization.Get("Common.Skill") == "Kỹ năng:" ? "Vietnamese" : "English");
			// A restart clears the singletons and resets volume and language, but keeps the prefs
			// file, so every value below must have been reloaded from it.
			play.Start();
			play.Do("seconds 1.2");
			Assert.Equal(0, play.Player.EnableSound);
			Assert.Equal(0, play.Player.EnableEnglish);
			Assert.Equal(0, play.Player.EnableEnemyWarning);
			// The tutorial toggle was never touched, so it keeps its default of 1.
			Assert.Equal(1, play.Player.EnableTutorial);
			// The sound toggle group must also show "off" again, not only the model.
			Assert.Contains(UIToggle.list, t => t.group == 1 && t.name == "off" && t.value);
		}
	}

	// The one font that all the main menu's labels carry.
	static string MenuFont()
	{
		// Play.Find takes the last MainMenuGUI found, and its labels are asserted to share one
		// bitmap font object.
		UILabel[] labels = Play.Find<MainMenuGUI>().GetComponentsInChildren<UILabel>();
		Assert.NotEmpty(labels);
		Assert.All(labels, label => Assert.Same(labels[0].bitmapFont, label.bitmapFont));
		return labels[0].bitmapFont != null ? labels[0].bitmapFont.name : null;
	}

	[Fact]
	public void HelpOpensOverTheMainMenuAndClosesAndEscapeQuits()
	{
		using (Play play = new Play())
		{
			// The help view is listed first, above the main menu that stays open under it.
			Assert.Contains("gui: ItemHelpGUI, MainMenuGUI", play.Do("click MainMenuGUI HelpButtonOnClick"));
			// The "|" right after MainMenuGUI makes sure no other GUI is still listed.
			Assert.Contains("gui: MainMenuGUI |", play.Do("click ItemHelpGUI ButtonCloseOnClick"));
			play.Do("key Escape");
			Assert.True(play.Game.Over);
		}
	}

	[Fact]
	public void PlayAsTheMosquitoReachesTheVillage()
	{
		using (Play play = new Play())
		{
			play.ToMosquitoSide();
			// With default prefs the tutorial opens over the HUD in the Adventure scene with
			// exterior01 added.
			Assert.Contains("[Adventure+exterior01] gui: TutorialGUI, IngameHUDGUI | life", play.Last);
			Assert.Contains("| villagers 10 | mosquitoes 10 |", play.Last);
			Assert.NotNull(CommonResources.Instance.AdultPrefab);
			Assert.NotNull(play.Model.TileMap);
			Assert.True(play.Model.Player != null);
			// The touches go through the tutorial pages. One second later the mosquito count is
			// still 10 and the life slider has dropped by no more than a tenth.
			play.Do("touch 500 300", "touch 500 300", "touch 500 300", "touch 500 300", "seconds 1");
			Assert.Equal("10", Play.Find<IngameHUDGUI>().LabelQuantityMosquito.text);
			Assert.InRange(Play.Find<IngameHUDGUI>().SliderLifeTime.value, 0.9f, 1f);
		}
	}

	[Fact]
	public void TheGodFliesWhereTheKeysAndTouchesSteerAndTheCameraFollows()
	{
		// Quiet switches off the tutorial, science facts and enemy warnings, so no panel freezes
		// the game on the way in.
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			Transform god = play.Model.Player.transform;
			int life = play.Player.Life;
			float x = god.localPosition.x;
			play.Do("key RightArrow 30");
			// Holding right must move the god by more than three units and cost it some life.
			Assert.True(god.localPosition.x > x + 3f);
			Assert.True(play.Player.Life < life);
			// The camera must stay within half a unit of the god on x.
			Assert.InRange(Camera.main.transform.localPosition.x - god.localPosition.x, -0.5f, 0.5f);
			float z = god.localPosition.z;
			play.Do("touch 512 100", "frames 30");
			// A touch near the bottom of the screen plus 30 frames must raise the god's z.
			Assert.True(god.localPosition.z > z);
		}
	}

	[Fact]
	public void ItemsFromTheSpawnersChangeTheGod()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			// A high known life makes the flower's gain measurable: ending above 54000 means it
			// gained more than 4000, less whatever drained meanwhile.
			play.Player.Life = 50000;
			ItemsSpawnerController.Instance.SpawnFlower();
			play.Take(Play.Find<Flower>().gameObject);
			Assert.True(play.Player.Life > 54000);

			ItemsSpawnerController.Instance.SpawnBooster();
			play.Take(Play.Find<BoosterItem>().gameObject);
			Assert.True(play.Player.BoostingPower > 0);
			// The HUD text is only expected to match after one more frame.
			play.Do("frames 1");
			// With a BoostingPower of 20, for example, the label must start "Item effect +20% - ".
			Assert.StartsWith("Item effect +" + play.Player.BoostingPower + "% - ", Play.Find<IngameHUDGUI>().LabelBoosterDesc.text);

			ItemsSpawnerController.Instance.SpawnVirus();
			VirusItem virus = Play.Find<VirusItem>();
			play.Take(virus.gameObject);
			Assert.Equal(virus.InfectedType, play.Player.InfectedType);
			Assert.StartsWith("[ff00ff]Dengue virus", Play.Find<IngameHUDGUI>().LabelVirusDescription.text);
			// Taking the virus infects the god, and human items are expected to appear in the
			// world.
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<HumanItem>());
			play.Do("seconds 3.5");
			// The virus description is expected to hide within 3.5 seconds.
			Assert.False(Play.Find<IngameHUDGUI>().ObjectVirusDescription.activeSelf);

			int mosquitoes = play.Model.AedesMinions.Count;
			ItemsSpawnerController.Instance.SpawnAedes();
			play.Take(Play.Find<AedesItem>().gameObject);
			Assert.True(play.Model.AedesMinions.Count > mosquitoes);
		}
	}

	[Fact]
	public void TheKamikazeAttackMakesTheVillagerSickAndDropsMosquitoes()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			play.Do("seconds 10");
			// The infection makes human items appear. Taking one must make the god target that
			// item's villager.
			play.Model.Player.Infect(1, 30000);
			HumanItem human = Play.Find<HumanItem>();
			Villager villager = human.AttachedVillager;
			play.Take(human.gameObject);
			Assert.True(play.Model.Player.IsTargettingVillager(villager));
			// Each wait is capped at 300 frames, so a missing star or infection fails the test
			// instead of hanging it.
			for (int i = 0; i < 300 && Play.Find<MinigameStar>() == null; i++)
			{
				play.Do("frames 1");
			}
			play.Do("click MinigameStar OnClick");
			for (int i = 0; i < 300 && villager.InfectedType == 0; i++)
			{
				play.Do("frames 1");
			}
			Assert.Equal(1, villager.InfectedType);
			Assert.Equal(Villager.EState.HURT, villager.State);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<AedesItem>());
			// After the attack the villager is sick and hurt, dropped mosquito items lie in the
			// world, and Defend is 1.
			Assert.Equal(1, play.Model.Player.Defend);
		}
	}

	[Fact]
	public void AVillagerWhoDiesIsAVictimAndIsBredAgain()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			Villager villager = play.Model.Villagers[0];
			Vector3 start = villager.transform.localPosition;
			play.Do("seconds 2");
			// Two seconds must be enough for the villager to wander away from its start.
			Assert.NotEqual(start, villager.transform.localPosition);
			villager.Life = 0;
			// Death is handled in the game loop. The loop waits, a second at a time and at most
			// 120 times, until the kill is counted.
			for (int i = 0; i < 120 && play.Player.KilledVillagers == 0; i++)
			{
				play.Do("seconds 1");
			}
			Assert.Equal(1, play.Player.KilledVillagers);
			Assert.DoesNotContain(villager, play.Model.Villagers);
			// The dead villager is gone from the list, but the count is back at 10, so a new one
			// was bred.
			Assert.Equal(10, play.Model.Villagers.Count);
		}
	}

	[Fact]
	public void EventsFreezeTheGameUntilClosed()
	{
		using (Play play = new Play())
		{
			play.ToMosquitoSide();
			Assert.Contains("gui: TutorialGUI", play.Do("frames 1"));
			Assert.Contains("frozen yes", play.Last);
			// The first two touches only turn tutorial pages, so the game stays frozen, and the
			// third page (index 2) is showing.
			play.Do("touch 500 300", "touch 500 300");
			Assert.Contains("frozen yes", play.Last);
			Assert.True(Play.Find<TutorialGUI>().TutorialPages[2].activeSelf);
			// The third touch closes the tutorial and unfreezes the game.
			Assert.Contains("frozen no", play.Do("touch 500 300"));
			// "key O" brings on the next event: first the victim science fact, then the teacher
			// warning. Each freezes the game until its OK button is clicked.
			play.Do("key O");
			Assert.Contains("gui: ScienceFactGUI", play.Last);
			Assert.Contains("frozen yes", play.Last);
			Assert.Equal(Localization.Get("Fact.Victim"), Play.Find<ScienceFactGUI>().LabelContent.text);
			Assert.Contains("frozen no", play.Do("click ScienceFactGUI OnButtonOKClick"));
			play.Do("key O");
			Assert.Contains("gui: WarningEnemyGUI", play.Last);
			Assert.Contains(Localization.Get("EnemyInfo.TeacherName"), Play.Find<WarningEnemyGUI>().m_labelEnemyDescription.text);
			Assert.Contains("frozen no", play.Do("click WarningEnemyGUI OnButtonOkClick"));
		}
	}

	[Fact]
	public void PauseOpensTheInGameMenu()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			Assert.Contains("gui: IngameMenuGUI, IngameHUDGUI", play.Do("key Escape", "frames 1"));
			// The in-game menu's panel must be drawn above the HUD's.
			Assert.True(Play.Find<IngameMenuGUI>().Panel.depth > Play.Find<IngameHUDGUI>().Panel.depth);
			Vector3 position = play.Model.Player.transform.localPosition;
			play.Do("frames 10");
			// While paused, the god must not move over 10 frames.
			Assert.Equal(position, play.Model.Player.transform.localPosition);
			play.Do("click IngameMenuGUI OnHelpButtonClick", "click IngameMenuGUI OnNextButtonClick");
			Assert.Equal("2/3", Play.Find<IngameMenuGUI>().LabelPage.text);
			// Toggle 6 of the in-game settings is sound, and turning it off must be written to the
			// prefs file at once.
			play.Do("click IngameMenuGUI OnSettingButtonClick", "toggle IngameMenuGUI 6 off");
			Assert.Contains("EnableSound=0", File.ReadAllText(play.Prefs));
			Assert.Contains("gui: IngameHUDGUI |", play.Do("click IngameMenuGUI OnResumeButtonClick"));
			play.Do("frames 2");
			// After resuming, two frames are enough for the god to move again.
			Assert.NotEqual(position, play.Model.Player.transform.localPosition);
			play.Do("click IngameHUDGUI ButtonPauseOnlick", "click IngameMenuGUI OnExitButtonClick", "frames 2");
			Assert.Contains("[MainMenu] gui: MainMenuGUI", play.Last);
		}
	}

	[Fact]
	public void GameOverShowsTheScoreBoardAndSavesTheBestScore()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			play.Do("seconds 3");
			// Setting life to 10 and running two frames ends the game and opens the score board.
			play.Player.Life = 10;
			play.Do("frames 2");
			ScoreBoardGUI board = Play.Find<ScoreBoardGUI>();
			// The cast applies to GamePlayTime alone: a 3.4 second game with no kills and no
			// spawns scores 3 * 10 = 30, which passes the check that the score is above 20.
			int score = (int)play.Player.GamePlayTime * 10 + play.Player.KilledVillagers * 5 + play.Player.SpawnedMosquitoes * 2;
			Assert.True(score > 20);
			Assert.Equal(score.ToString(), board.LabelScore.text);
			// The prefs held no MosquitoScore, so the saved best shown is 0.
			Assert.Equal("0", board.LabelBestScore.text);
			play.Do("click ScoreBoardGUI OnButtonCancelClick", "frames 2");
			Assert.Contains("[MainMenu] gui: MainMenuGUI", play.Last);
			// Cancel goes back to the menu and has saved this score as the new best.
			Assert.Contains("MosquitoScore=" + score, File.ReadAllText(play.Prefs));
			play.ToAdventure();
			play.Player.Life = 10;
			// OK on the second game over starts a new round in the same scene.
			play.Do("frames 2", "click ScoreBoardGUI OnButtonOKClick", "seconds 3");
			Assert.Contains("[Adventure+exterior01] gui: IngameHUDGUI", play.Last);
		}
	}

	[Fact]
	public void PlayAsTheHumanSummonsADoctorWhenEducationAllows()
	{
		using (Play play = new Play())
		{
			play.Do("seconds 1.2", "click MainMenuGUI PlayButtonOnClick", "click ChooseSideGUI OnHumanButtonClick", "frames 5");
			// The human side starts with 100000 life and 50 villagers.
			Assert.Contains("[HumanAdventure+exterior01] gui: IngameHumanHUDGUI | life 100000 | villagers 50", play.Last);
			University university = Play.Find<University>();
			Transform scientist = play.Model.PlayerScientist.transform;
			// The scientist starts at the university's x, checked to one decimal place.
			Assert.Equal(university.transform.localPosition.x, scientist.localPosition.x, 1);
			play.Do("touch 600 300", "seconds 2");
			Assert.NotEqual(university.transform.localPosition.x, scientist.localPosition.x, 1);
			IngameHumanHUDGUI hud = Play.Find<IngameHumanHUDGUI>();
			// The doctor button stays hidden until education reaches a level: 60 shows the doctor
			// but not yet the exterminator.
			Assert.False(hud.buttonDoctor.activeSelf);
			university.EducationLevel = 60;
			play.Do("frames 1");
			Assert.True(hud.buttonDoctor.activeSelf);
			Assert.False(hud.buttonExterminator.activeSelf);
			play.Do("click IngameHumanHUDGUI ButtonDoctorOnclick");
			Assert.Contains(play.Model.Villagers, v => v is Doctor);
			// Summoning the doctor must use up education, leaving less than 11 of the 60.
			Assert.True(university.EducationLevel < 11);
			play.Do("seconds 1");
			Assert.InRange(hud.SliderLifeTime.value, 0.01f, 0.6f);
			Villager doctor = play.Model.Villagers.Find(v => v is Doctor);
			play.Do("seconds 30");
			// GetRange throws if fewer than two type-1 villagers are wandering after 30 seconds,
			// which fails the test.
			List<Villager> sick = play.Model.Villagers.FindAll(v => v.TypeId == 1 && v.State == Villager.EState.WANDER).GetRange(0, 2);
			foreach (Villager villager in sick)
			{
				villager.Life = 500;
				villager.transform.localPosition = doctor.transform.localPosition;
				// The RVO simulator keeps its own agent positions, so each agent is moved along
				// with its transform.
				RVO.Simulator.Instance.setAgentPositionUnity3D(villager.RVOId, doctor.transform.localPosition);
			}
			play.Do("frames 2");
			// Both villagers are hurt and at the doctor, but exactly one may be curing.
			Assert.Single(sick, v => v.State == Villager.EState.CURING);
		}
	}

	[Fact]
	public void CameraDragMovesTheCameraThatSpringsBackInsideTheMap()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			// The game is paused before the camera controller is added by hand.
			play.Do("click IngameHUDGUI ButtonPauseOnlick");
			Transform camera = Camera.main.transform;
			camera.gameObject.AddComponent<CameraMoveController>();
			play.Do("frames 1");
			Vector3 start = camera.localPosition;
			for (int i = 0; i < 20; i++)
			{
				// The touch slides left 10 pixels a frame, from x 300 down to 110, over 20 frames.
				Engine.Touch(new Vector2(300f - i * 10f, 300f));
				play.Do("frames 1");
			}
			Engine.Lift();
			play.Do("frames 1");
			// After the lift the camera must have moved more than 10 units to the right.
			Assert.True(camera.localPosition.x > start.x + 10f);
			play.Do("seconds 5");
			// Five seconds later the camera must be back inside x -24.5 to 24.5.
			Assert.InRange(camera.localPosition.x, -24.5f, 24.5f);
		}
	}

	[Fact]
	public void TheFpsCounterTheClockAndTheMasterDataRun()
	{
		using (Play play = new Play(Play.Quiet))
		{
			Assert.True(GameContext.Instance.MasterDataModel.IsReady);
			play.ToAdventure();
			System.DateTime time = play.Model.GameTime;
			play.Do("seconds 2");
			// Game time must advance by two seconds in two seconds of play, checked to one decimal
			// place.
			Assert.Equal(2.0, (play.Model.GameTime - time).TotalSeconds, 1);
			// The FPS label is expected to read exactly 30 frames a second.
			Assert.Equal("30.00 FPS", GUIManager.SharedInstance.GUIRoot.GetComponent<HUDFPS>().fpsText);
		}
	}

	[Fact]
	public void TheOtherViewsDoTheirJobs()
	{
		using (Play play = new Play())
		{
			InputBoxGUI input = (InputBoxGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.InputBoxGUI);
			InputBoxGUI clicked = null;
			// The delegate records the sender, so the OK click is shown to reach the same
			// instance.
			input.EventButtonOKOnClick = delegate(InputBoxGUI sender) { clicked = sender; };
			play.Do("click InputBoxGUI ButtonOKOnclick");
			Assert.Same(input, clicked);
			GUIManager.SharedInstance.Show(GUIManager.GUINames.WaitingSharingGUI);
			Assert.Contains("WaitingSharingGUI", play.Do("frames 1"));
			// The cancel button must remove the sharing view from the GUI list.
			Assert.DoesNotContain("WaitingSharingGUI", play.Do("click WaitingSharingGUI ButtonCancelOnClick"));
			play.Do("click StateMainMenu OnButtonSettingsClicked");
			// The settings button of the main-menu state must switch the StateManager to
			// "Settings".
			Assert.Equal("Settings", StateManager.Instance.CurrentStateName);
		}
	}
}
