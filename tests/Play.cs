using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game played through the start's own command runner, from a fresh scene, with a fixed seed and a
/// temporary PlayerPrefs file.
/// </summary>
public sealed class Play : IDisposable
{
	public const string Quiet = "EnableTutorial=0 EnableScienceFact=0 EnableEnemyWarning=0";
	public readonly string Prefs = Path.GetTempFileName();
	public Game Game;
	public string Last;

	public Play(string prefs = "", string scene = "MainMenu")
	{
		// Pairs are passed space-separated and stored one per line, so a value cannot hold a
		// space. The default empty string writes an empty file.
		File.WriteAllText(Prefs, prefs.Replace(' ', '\n'));
		Start(scene);
	}

	// a fresh process: the game's singletons start again, the PlayerPrefs file stays
	public void Start(string scene = "MainMenu")
	{
		// These static instances are cleared so the next access builds new ones. Without this, a
		// second Start or Play would reuse the previous game's state.
		Forget(typeof(GameContext), "s_instance");
		Forget(typeof(GUIManager), "s_instance");
		Forget(typeof(CommonResources), "s_instance");
		Forget(typeof(Singleton<EventsModel>), "s_instance");
		Forget(typeof(Singleton<StateManager>), "s_instance");
		// Each start sees advertisements as not initialised, as in a fresh process.
		typeof(UnityEngine.Advertisements.Advertisement).GetProperty("isInitialized").SetValue(null, false);
		AudioListener.volume = 1f;
		Localization.language = "English";
		// This must be set before the Game is built so that the game reads and writes this
		// temporary file.
		Engine.PrefsFile = Prefs;
		Game = new Game(scene, 1);
	}

	static void Forget(Type type, string field)
	{
		// GetField returns null for a missing field, so a renamed field fails here with a
		// NullReferenceException.
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	public string Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Last = Game.Run(command);
			// Any output containing "error:" fails the test, with that output as the message.
			Assert.False(Last.Contains("error:"), Last);
		}
		return Last;
	}

	public GamePlayModel Model { get { return GameContext.Instance.GamePlayModel; } }
	public PlayerModel Player { get { return Model.PlayerModel; } }

	public static T Find<T>() where T : UnityEngine.Object
	{
		T[] found = UnityEngine.Object.FindObjectsOfType<T>();
		// Returns the last object in the found array, or null when there is none.
		return found.Length > 0 ? found[found.Length - 1] : null;
	}

	public void ToMosquitoSide()
	{
		Do("seconds 1.2", "click MainMenuGUI PlayButtonOnClick", "click ChooseSideGUI OnMosquitoButtonClick", "touch 500 400", "frames 3");
	}

	// the mosquito side with the tutorial closed (or switched off)
	public void ToAdventure()
	{
		ToMosquitoSide();
		// With EnableTutorial=0, no TutorialGUI is found and no touch is sent.
		while (Find<TutorialGUI>() != null)
		{
			Do("touch 500 300");
		}
	}

	// the god flies over the item, as a touch would take it there
	public void Take(GameObject item)
	{
		Do("frames 20");
		Vector3 position = item.transform.localPosition;
		// The height stays the god's own; only x and z move to the item. The two frames after the
		// move let the game react to the overlap.
		position.y = Model.Player.transform.localPosition.y;
		Model.Player.transform.localPosition = position;
		Do("frames 2");
	}

	public void Dispose()
	{
		File.Delete(Prefs);
	}
}
