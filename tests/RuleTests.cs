/*
 * Checks the game's rules and branches through the Play helper: settings that gate warnings, facts
 * and saving, breeding caps, the score kept as the best, infection and immunity, movement limits,
 * the university's education and the scientist's bounty. Each test sets a model value or places an
 * object directly, then runs frames or seconds and reads the result back. Where one rule has an on
 * and an off branch, the test plays two games in a row, each with its own prefs file. Play's Find,
 * Take, ToAdventure and the command strings are shared with the gameplay tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules and branches that the game rests on.
public class RuleTests
{
	[Fact]
	public void EnemyWarningsComeInTheirOrderAndOnlyWhenSwitchedOn()
	{
		// Only enemy warnings are left on, so breeding two mosquitoes at once brings the teacher
		// warning and then the scientist warning. Each one freezes the game.
		using (Play play = new Play("EnableTutorial=0 EnableScienceFact=0"))
		{
			play.ToAdventure();
			play.Model.BreedingModel.InstantMosquitoBreed = 2;
			play.Do("frames 3");
			Assert.Contains(Localization.Get("EnemyInfo.TeacherName"), Play.Find<WarningEnemyGUI>().m_labelEnemyDescription.text);
			Assert.Contains("frozen yes", play.Last);
			play.Do("click WarningEnemyGUI OnButtonOkClick", "frames 1");
			Assert.Contains(Localization.Get("EnemyInfo.ScientistName"), Play.Find<WarningEnemyGUI>().m_labelEnemyDescription.text);
			play.Do("click WarningEnemyGUI OnButtonOkClick", "frames 1");
			Assert.Contains("gui: IngameHUDGUI |", play.Last);
			Assert.Contains(play.Model.Villagers, v => v is Teacher);
			Assert.Contains(play.Model.Villagers, v => v is Scientist);
		}
		// With warnings off, the same breeding opens no panel, and the teacher is still spawned.
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			play.Model.BreedingModel.InstantMosquitoBreed = 2;
			Assert.Contains("gui: IngameHUDGUI | ", play.Do("frames 3"));
			Assert.Contains(play.Model.Villagers, v => v is Teacher);
		}
	}

	[Fact]
	public void ScienceFactsFollowTheFirstFlowerOnlyWhenSwitchedOn()
	{
		using (Play play = new Play("EnableTutorial=0 EnableEnemyWarning=0"))
		{
			play.ToAdventure();
			ItemsSpawnerController.Instance.SpawnFlower();
			play.Take(Play.Find<Flower>().gameObject);
			Assert.Equal(Localization.Get("Fact.Flower"), Play.Find<ScienceFactGUI>().LabelContent.text);
		}
		// With science facts off, taking the first flower shows no fact panel.
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			ItemsSpawnerController.Instance.SpawnFlower();
			play.Take(Play.Find<Flower>().gameObject);
			Assert.Null(Play.Find<ScienceFactGUI>());
		}
	}

	[Fact]
	public void BreedingStopsAtTheMaximumCounts()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			// Asking for far more than the caps in one frame must stop both lists, and the spawn
			// counter, at the master data maximums.
			play.Model.BreedingModel.InstantVillagerBreed = 50;
			play.Model.BreedingModel.InstantMosquitoBreed = 500;
			play.Do("frames 1");
			Assert.Equal(GameContext.Instance.MasterDataModel.MaxVillagers, play.Model.Villagers.Count);
			Assert.Equal(GameContext.Instance.MasterDataModel.MaxAedesMinions, play.Model.AedesMinions.Count);
			Assert.Equal(GameContext.Instance.MasterDataModel.MaxAedesMinions, play.Player.SpawnedMosquitoes);
		}
	}

	[Fact]
	public void MainMenuTogglesOnlySaveOnceTheSettingsAreLoaded()
	{
		using (Play play = new Play("EnableTutorial=0"))
		{
			// Before the settings are loaded, a toggle changes neither the model nor the prefs
			// file, which still holds exactly what was written.
			play.Do("toggle MainMenuGUI 1 off");
			Assert.Equal(1, play.Player.EnableSound);
			Assert.Equal("EnableTutorial=0", File.ReadAllText(play.Prefs).Trim());
			play.Do("seconds 1.2");
			// Once loaded, the toggles show the saved values: group 3 (tutorial) off and group 1
			// (sound) on.
			Assert.Contains(UIToggle.list, t => t.group == 3 && t.name == "off" && t.value);
			Assert.Contains(UIToggle.list, t => t.group == 1 && t.name == "on" && t.value);
			play.Do("toggle MainMenuGUI 2 off", "toggle MainMenuGUI 2 on");
			Assert.Equal(1, play.Player.EnableEnglish);
			Assert.Equal("English", Localization.language);
			Assert.Contains("EnableEnglish=1", File.ReadAllText(play.Prefs));
		}
	}

	[Fact]
	public void InGameMenuTogglesOnlySaveOnceTheSettingsPanelIsOpened()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			// With the menu open but its settings panel closed, toggle 4 must leave the enemy
			// warning setting at 0.
			play.Do("key Escape", "toggle IngameMenuGUI 4 on");
			Assert.Equal(0, play.Player.EnableEnemyWarning);
			play.Do("click IngameMenuGUI OnSettingButtonClick", "toggle IngameMenuGUI 2 on");
			Assert.Equal(1, play.Player.EnableTutorial);
			// After the panel opens, toggle 2 sets the tutorial, and the science fact setting is
			// left alone.
			Assert.Equal(0, play.Player.EnableScienceFact);
		}
	}

	[Fact]
	public void ALowerScoreKeepsTheSavedBest()
	{
		using (Play play = new Play(Play.Quiet + " MosquitoScore=100000"))
		{
			play.ToAdventure();
			play.Player.Life = 10;
			play.Do("frames 2");
			// A saved best of 100000 is above the short game's score, so the board shows the saved
			// value and the file keeps it.
			Assert.Equal("100000", Play.Find<ScoreBoardGUI>().LabelBestScore.text);
			play.Do("click ScoreBoardGUI OnButtonCancelClick", "frames 2");
			Assert.Contains("MosquitoScore=100000", File.ReadAllText(play.Prefs));
		}
	}

	[Fact]
	public void AnInfectionLeavesImmunityAndTheSecondOneKills()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			Villager villager = play.Model.Villagers[0];
			villager.Life = 15000;
			villager.Sick(1);
			Assert.Equal(1, villager.InfectedType);
			// Eleven seconds is long enough for a 15000-life villager to get over virus 1 alive,
			// with immunity bit 1 set.
			play.Do("seconds 11");
			Assert.Equal(0, villager.InfectedType);
			Assert.Equal(1, villager.ImmunityMask);
			Assert.True(villager.Life > 0);
			// With bit 1 set, a second Sick(1) is ignored.
			villager.Sick(1);
			Assert.Equal(0, villager.InfectedType);
			villager.Life = 30000;
			villager.Sick(2);
			play.Do("seconds 11");
			// Virus 2 adds bit 2, so the mask is 1 | 2 = 3, but this infection kills the villager
			// even from 30000 life.
			Assert.Equal(3, villager.ImmunityMask);
			Assert.True(villager.Life <= 0);
		}
	}

	[Fact]
	public void TheExterminatorRecoversFromAnInfectionWithImmunity()
	{
		using (Play play = new Play())
		{
			play.Do("seconds 1.2", "click MainMenuGUI PlayButtonOnClick", "click ChooseSideGUI OnHumanButtonClick", "frames 5");
			// Education 80 is enough for the exterminator button, which 60 did not show.
			Play.Find<University>().EducationLevel = 80;
			play.Do("frames 1", "click IngameHumanHUDGUI ButtonExterminatorOnclick", "frames 1");
			Villager exterminator = play.Model.Villagers.Find(v => v is Exterminator);
			exterminator.Sick(1);
			play.Do("seconds 11");
			Assert.Equal(0, exterminator.InfectedType);
			Assert.Equal(1, exterminator.ImmunityMask);
			Assert.True(exterminator.Life > 0);
		}
	}

	[Fact]
	public void HumanItemsGoWhenTheGodIsNoLongerInfected()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			play.Do("seconds 10");
			// Infecting the god makes human items. Once every villager is immune to virus 1, the
			// items must go and a new infection must make none.
			play.Model.Player.Infect(1, 1000);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<HumanItem>());
			foreach (Villager villager in play.Model.Villagers)
			{
				villager.ImmunityMask = 1;
			}
			play.Do("seconds 3");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<HumanItem>());
			play.Model.Player.Infect(1, 1000);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<HumanItem>());
		}
	}

	[Fact]
	public void TheGodTurnsBackAtTheMapEdge()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			Transform god = play.Model.Player.transform;
			// Placed at x 30, the god must turn back under x 29.5 within 10 frames, even with
			// right held.
			god.localPosition = new Vector3(30f, god.localPosition.y, 0f);
			play.Do("key RightArrow", "frames 10");
			Assert.True(god.localPosition.x < 29.5f);
		}
	}

	[Fact]
	public void TheUniversityEducationIsCappedAndBreedsWolbachiaThatBite()
	{
		using (Play play = new Play("EnableTutorial=0 EnableScienceFact=0"))
		{
			play.ToAdventure();
			University university = Play.Find<University>();
			// Education above 100 is clamped to 100.
			university.EducationLevel = 150;
			Assert.Equal(100, university.EducationLevel);
			university.EducationLevel = 56;
			// At 56 no Wolbachia zombie exists after 9 seconds, but one must exist after 11.
			play.Do("seconds 9");
			Assert.DoesNotContain(play.Model.AedesMinions, m => m is AedesZombie);
			play.Do("seconds 2");
			AedesZombie zombie = (AedesZombie)play.Model.AedesMinions.Find(m => m is AedesZombie);
			Assert.NotNull(zombie);
			Assert.Contains(Localization.Get("EnemyInfo.WolbachiaName"), Play.Find<WarningEnemyGUI>().m_labelEnemyDescription.text);
			// Warnings are on, so every open warning is closed before the game runs on.
			while (Play.Find<WarningEnemyGUI>() != null)
			{
				play.Do("click WarningEnemyGUI OnButtonOkClick");
			}
			AedesMinion male = play.Model.AedesMinions.Find(m => m is AedesMale);
			male.transform.localPosition = zombie.transform.localPosition;
			// The male and the zombie are put at the same place in both the transform and the RVO
			// simulator.
			RVO.Simulator.Instance.setAgentPositionUnity3D(male.RVOId, zombie.transform.localPosition);
			int age = male.Age;
			play.Do("frames 16");
			// The bite must cut the male's age by at least 500 without going under 1; an age of
			// 2000, for example, must end between 1 and 1500.
			Assert.InRange(male.Age, 1, age - 500);
			// With every male's age at 0, only the zombie itself can bite the god when it is moved
			// there.
			play.Model.AedesMinions.FindAll(m => m is AedesMale).ForEach(m => m.Age = 0);
			play.Do("frames 1");
			int life = play.Player.Life;
			play.Model.Player.transform.localPosition = zombie.transform.localPosition;
			play.Do("frames 16");
			Assert.True(play.Player.Life < life - 1000);
		}
	}

	[Fact]
	public void ResearchAtTheUniversityTurnsDeadMosquitoesIntoEducationThatDecays()
	{
		using (Play play = new Play(scene: "MainMenu"))
		{
			play.Do("seconds 1.2", "click MainMenuGUI PlayButtonOnClick", "click ChooseSideGUI OnHumanButtonClick", "frames 5");
			PlayerScientistController scientist = play.Model.PlayerScientist;
			AedesMinion aedes = play.Model.AedesMinions[0];
			// The dead mosquito is put near the scientist so its bounty item is in reach.
			aedes.transform.localPosition = scientist.transform.localPosition + new Vector3(-5f, 5f, 4f);
			aedes.Kill();
			play.Do("seconds 2.5");
			// The item is touched at the screen position that "show" reports for it.
			play.Do("touch " + ScreenPlace(play, "AedesBountyItem at"), "seconds 3");
			Assert.True(scientist.ItemsCount > 0);
			play.Do("touch " + ScreenPlace(play, "university"), "seconds 2.5");
			// After two star clicks the university must hold education 6 and 2 pesticide coils,
			// and the scientist must have nothing left to carry.
			play.Do("click MinigameStar OnClick", "frames 1", "click MinigameStar OnClick", "seconds 5");
			University university = Play.Find<University>();
			Assert.Equal(6, university.EducationLevel);
			Assert.Equal(2, university.PesticideCoilsReserve);
			Assert.Equal(0, scientist.ItemsCount);
			play.Do("seconds 60");
			// Sixty seconds later education has fallen by one, from 6 to 5.
			Assert.Equal(5, university.EducationLevel);
		}
	}

	// "px py" of the first thing that show places on the screen after that text
	static string ScreenPlace(Play play, string what)
	{
		// Matches the text, then an optional pair of comma-separated parts, then "on screen (x,
		// y)". For "university on screen (640, 360)", groups 2 and 3 give "640 360".
		Match place = Regex.Match(play.Do("show"), Regex.Escape(what) + @"[^,:]*(, [^,:]*, [^,:]*)? on screen \((\d+), (\d+)\)");
		// A failed match shows the whole "show" output.
		Assert.True(place.Success, play.Last);
		return place.Groups[2].Value + " " + place.Groups[3].Value;
	}

	[Fact]
	public void WaypointsChooseTheirNeighbours()
	{
		using (Play play = new Play())
		{
			Waypoint road = new GameObject().AddComponent<Waypoint>();
			Waypoint other = new GameObject().AddComponent<Waypoint>();
			House house = new GameObject().AddComponent<House>();
			// The road's neighbours are the other waypoint and a house.
			road.Neighbors = new Waypoint[] { other, house };
			other.Neighbors = new Waypoint[] { road };
			// The picks are random, so each is repeated 20 times. Excluding the house leaves
			// other, preferring housing gives the house, and excluding other leaves the house.
			for (int i = 0; i < 20; i++)
			{
				Assert.Same(other, road.GetRandomNeighborNoHouse(null));
				Assert.Same(house, road.GetRandomNeighborPrioritizeHousing(other));
				Assert.Same(house, road.GetRandomNeighbor(other));
			}
			// A waypoint whose only neighbour is the excluded one still returns that neighbour.
			Assert.Same(road, other.GetRandomNeighbor(road));
			Assert.Null(other.GetRandomNeighborNoHouse(road) == road ? null : road);
			house.Neighbors = new Waypoint[] { road };
			Assert.Same(road, house.GetRandomNeighborPrioritizeHousing(road));
		}
	}

	[Fact]
	public void FastRandomPicksByWeight()
	{
		using (Play play = new Play())
		{
			FastRandom random = new FastRandom();
			FastRandom.WeightValue[] items = { new FastRandom.WeightValue(0, 1), new FastRandom.WeightValue(300, 2), new FastRandom.WeightValue(100, 3) };
			Dictionary<int, int> counts = new Dictionary<int, int> { { 1, 0 }, { 2, 0 }, { 3, 0 } };
			// Weights 0, 300 and 100 give value 2 three quarters of the rolls, about 3000 of 4000.
			// Value 1, with weight 0, must never come up.
			for (int i = 0; i < 4000; i++)
			{
				counts[random.Roll(items)]++;
			}
			Assert.Equal(0, counts[1]);
			Assert.InRange(counts[2], 2800, 3200);
		}
	}

	[Fact]
	public void TheScientistCreditsTheUniversityOnlyWithADeadMosquitoHeBringsBack()
	{
		using (Play play = new Play(Play.Quiet))
		{
			play.ToAdventure();
			// Breeding two mosquitoes at once brings a Scientist villager into play, as the
			// warning test shows.
			play.Model.BreedingModel.InstantMosquitoBreed = 2;
			play.Do("frames 3");
			Villager scientist = play.Model.Villagers.Find(v => v is Scientist);
			University university = Play.Find<University>();
			Vector3 place = university.transform.localPosition + new Vector3(-8f, 5f, 0f);
			play.Model.AedesMinions[0].transform.localPosition = place;
			play.Model.AedesMinions[0].Kill();
			// The wait is capped at 1800 frames. The first dead mosquito must be carried in for
			// education 6, with the scientist ending within one unit of the university on the
			// ground plane.
			for (int i = 0; i < 1800 && university.EducationLevel == 0; i++)
			{
				play.Do("frames 1");
			}
			Assert.Equal(6, university.EducationLevel);
			Vector3 distance = university.transform.localPosition - scientist.transform.localPosition;
			Assert.True(new Vector2(distance.x, distance.z).magnitude < 1f);
			play.Model.AedesMinions[0].transform.localPosition = place;
			play.Model.AedesMinions[0].Kill();
			for (int i = 0; i < 900 && scientist.State != Villager.EState.COLLECT_BOUNTY; i++)
			{
				play.Do("frames 1");
			}
			// When the second bounty times out, the scientist must drop collecting and go back to
			// wandering.
			play.Model.AedesBountyItems[0].TimeOut = 1;
			for (int i = 0; i < 900 && scientist.State == Villager.EState.COLLECT_BOUNTY; i++)
			{
				play.Do("frames 1");
			}
			Assert.Equal(Villager.EState.WANDER, scientist.State);
		}
	}
}
