/*
 * Builds the main-menu flow as chained GUI callbacks. Play opens the side chooser. The mosquito
 * side shows the rules and, when they close, loads GamePlay additively with destination
 * "Adventure". The human side loads it directly with destination "HumanAdventure", and Escape
 * quits.
 */
using UnityEngine;
using System;

public class MainMenuController : MonoBehaviour
{
	void Awake()
	{
	}

	void Start()
	{
		// Hides every GUI and unloads unused assets with a garbage collection before showing the
		// menu.
		GUIManager.SharedInstance.HideAll (true);
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();

		MainMenuGUI mainMenuGUI = (MainMenuGUI)GUIManager.SharedInstance.Show(GUIManager.GUINames.MainMenuGUI);
		mainMenuGUI.EventPlayButtonOnClick = delegate(MainMenuGUI mainmenuGUI)
		{
			ChooseSideGUI chooseSideGUI = GUIManager.SharedInstance.Show(GUIManager.GUINames.ChooseSideGUI) as ChooseSideGUI;
			chooseSideGUI.eventOnMosquitoButtonClick = delegate(ChooseSideGUI side)
			{
				RuleToPlayGUI ruleToPlayGUI = GUIManager.SharedInstance.Show(GUIManager.GUINames.RuleToPlayGUI) as RuleToPlayGUI;
				ruleToPlayGUI.eventOnClose = delegate(RuleToPlayGUI sender)
				{
					GameContext.Instance.GamePlayModel.DestinationScene = "Adventure";

					GUIManager.SharedInstance.HideAll (true);
					GUIManager.SharedInstance.Show(GUIManager.GUINames.LoadingGUI);

					Application.LoadLevelAdditive("GamePlay");
				};
			};
			chooseSideGUI.eventOnHumanButtonClick = delegate(ChooseSideGUI side)
			{
				GameContext.Instance.GamePlayModel.DestinationScene = "HumanAdventure";

				GUIManager.SharedInstance.HideAll (true);
				GUIManager.SharedInstance.Show(GUIManager.GUINames.LoadingGUI);

				Application.LoadLevelAdditive("GamePlay");
			};
		};
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}
}
