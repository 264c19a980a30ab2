/*
 * Drives the game from typed text commands through the Engine hooks. The constructor resets the
 * engine, seeds the random numbers, registers scenes and prefabs, then loads the scene and steps
 * two frames. Run parses one command and then feeds input, invokes a handler or steps frames
 * through Frames, which stops as soon as a quit is requested. Every reply ends with the errors
 * logged since the previous reply and a Status line. Status and Show both read the live GUINode
 * objects in the order Shown gives and the GamePlayModel held by GameContext.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: stands where Unity's player stands. Loads a scene, runs frames of 1/30 s and turns typed
/// commands into touches, keys and button presses; after each command, a status line of what is shown.
/// </summary>
public class Game
{
	/// <summary>
	/// Returned both for an unknown command and for any argument error caught in Run, so it also
	/// serves as the usage message.
	/// </summary>
	const string Help = "commands: frames N | seconds S | click <Component> <Method> | toggle <GUI> <group> on|off | touch <x> <y> [frames] | key <KeyCode> [frames] | show | quit";

	/// <summary>
	/// Index of the first entry of Engine.Errors not yet reported; Run prints from here on and
	/// moves it past them, so no error is printed twice.
	/// </summary>
	int m_errorsShown;

	public Game(string scene, int seed)
	{
		Engine.Reset();
		Engine.Seed(seed);
		Scenes.Register();
		Prefabs.Register();
		Application.LoadLevel(scene);
		// Steps two frames, so the first Status reports the scene after two engine steps rather
		// than straight after LoadLevel.
		Frames(2);
	}

	/// <summary>
	/// Program stops reading commands once this is true.
	/// </summary>
	public bool Over { get { return Engine.QuitRequested; } }

	public string Run(string command)
	{
		// Empty entries are dropped, so "touch  10   20" gives three words; a blank command gives
		// none, which selects "" and so the Help reply.
		string[] words = command.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string reply = null;
		try
		{
			switch (words.Length == 0 ? "" : words[0])
			{
				case "frames":
					Frames(Number(words, 1, 1));
					break;
				case "seconds":
					// The seconds are divided by FrameTime (1/30 s) and truncated: "seconds 0.02"
					// gives 0.6, so no frames; a negative value also steps nothing.
					Frames((int)(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime));
					break;
				case "click":
					reply = Click(words[1], words[2]);
					break;
				case "toggle":
					reply = Toggle(words[1], int.Parse(words[2]), words[3]);
					break;
				case "touch":
					// The frame count is parsed before Engine.Touch, so a bad count throws while
					// the finger is still up instead of leaving it held.
					int touchFrames = Number(words, 3, 1);
					Engine.Touch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
					Frames(touchFrames);
					// The finger is lifted and one more frame is stepped, so the release gets a
					// frame of its own: "touch 100 200 3" steps 3 frames down and 1 up.
					Engine.Lift();
					Frames(1);
					break;
				case "key":
					// An unknown key name throws ArgumentException, which the catch below turns
					// into Help; as with the touch, both arguments are parsed before the key is
					// held.
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
					int keyFrames = Number(words, 2, 1);
					Engine.HoldKey(key);
					Frames(keyFrames);
					Engine.ReleaseKey(key);
					Frames(1);
					break;
				case "show":
					reply = Show();
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					reply = Help;
					break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException || e is ArgumentException)
		{
			// These four types cover missing words, unparsable or too large numbers and unknown
			// key names; any other exception, such as the TargetInvocationException that a failing
			// Click handler raises, propagates.
			reply = Help;
		}
		StringBuilder output = new StringBuilder();
		if (reply != null)
		{
			output.AppendLine(reply);
		}
		for (; m_errorsShown < Engine.Errors.Count; m_errorsShown++)
		{
			output.AppendLine("error: " + Engine.Errors[m_errorsShown]);
		}
		// Status is appended last, even after Help or an error reply.
		output.Append(Status());
		return output.ToString();
	}

	static int Number(string[] words, int index, int otherwise)
	{
		// Reads an optional integer argument: when the word is absent it gives otherwise; when the
		// word is not an integer, int.Parse throws.
		return words.Length > index ? int.Parse(words[index]) : otherwise;
	}

	void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			Engine.Step();
		}
	}

	static MonoBehaviour Find(string component)
	{
		MonoBehaviour found = null;
		// Matches on the simple type name; when several match, the last one FindObjectsOfType
		// returns wins, and null means none.
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (behaviour.GetType().Name == component)
			{
				found = behaviour;
			}
		}
		return found;
	}

	string Click(string component, string method)
	{
		MonoBehaviour target = Find(component);
		if (target == null)
		{
			return "no " + component + " is shown";
		}
		// Only a public, parameterless instance method matches, so a handler that takes arguments
		// is reported as missing.
		MethodInfo handler = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
		if (handler == null)
		{
			return component + " has no handler " + method;
		}
		handler.Invoke(target, null);
		Frames(1);
		return null;
	}

	string Toggle(string gui, int group, string state)
	{
		MonoBehaviour target = Find(gui);
		if (target != null)
		{
			foreach (UIToggle toggle in target.GetComponentsInChildren<UIToggle>())
			{
				// Matches the group number and the GameObject's name; only the first match is
				// pressed, and a missing GUI and a missing toggle give the same reply.
				if (toggle.group == group && toggle.name == state)
				{
					toggle.Press();
					Frames(1);
					return null;
				}
			}
		}
		return "no toggle " + state + " of group " + group + " in a shown " + gui;
	}

	// the shown GUIs, front first
	static List<GUINode> Shown()
	{
		List<GUINode> shown = new List<GUINode>(UnityEngine.Object.FindObjectsOfType<GUINode>());
		shown.Sort(delegate(GUINode a, GUINode b)
		{
			// Higher UIPanel depth comes first, with a GUINode that has no UIPanel counting as
			// depth 0; equal depths put the higher instance ID first.
			int depth = Depth(b).CompareTo(Depth(a));
			return depth != 0 ? depth : b.GetInstanceID().CompareTo(a.GetInstanceID());
		});
		return shown;
	}

	static int Depth(GUINode node)
	{
		UIPanel panel = node.GetComponent<UIPanel>();
		return panel == null ? 0 : panel.depth;
	}

	public static string Status()
	{
		GamePlayModel model = GameContext.Instance.GamePlayModel;
		List<string> guis = new List<string>();
		foreach (GUINode node in Shown())
		{
			guis.Add(node.GetType().Name);
		}
		// Scenes are joined with "+", and the GUI list shows "-" when no GUINode exists.
		return string.Format("[{0}] gui: {1} | life {2} | villagers {3} | mosquitoes {4} | victims {5} | frozen {6}",
			string.Join("+", Engine.LoadedScenes), guis.Count > 0 ? string.Join(", ", guis) : "-", model.PlayerModel.Life,
			model.Villagers.Count, model.AedesMinions.Count, model.PlayerModel.KilledVillagers, model.PlayerModel.FreezeGame ? "yes" : "no");
	}

	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (GUINode node in Shown())
		{
			List<string> labels = new List<string>();
			foreach (UILabel label in node.GetComponentsInChildren<UILabel>())
			{
				// Labels with empty text are skipped, and newlines become spaces, so each GUI
				// stays on one line.
				if (label.text.Length > 0)
				{
					labels.Add(label.name + "=" + label.text.Replace("\n", " "));
				}
			}
			text.AppendLine(node.GetType().Name + ": " + string.Join(" | ", labels));
		}
		GamePlayModel model = GameContext.Instance.GamePlayModel;
		PlayerModel player = model.PlayerModel;
		text.AppendLine(string.Format("settings: sound {0} english {1} tutorial {2} facts {3} warnings {4} | language {5} | best score {6} | ads {7}",
			player.EnableSound, player.EnableEnglish, player.EnableTutorial, player.EnableScienceFact, player.EnableEnemyWarning, Localization.language, player.BestMosquitoScore,
			UnityEngine.Advertisements.Advertisement.isInitialized ? "initialised" : "off"));
		text.AppendLine(string.Format("play: time {0:F1} s | score {1} | boost {2}% {3} ms | infected {4} {5} ms | spawned mosquitoes {6}",
			player.GamePlayTime, player.MosquitoScore, player.BoostingPower, player.BoostingTime, player.InfectedType, player.InfectedTime, player.SpawnedMosquitoes));
		// The dengue god line appears only while a player exists; the camera part is added only
		// when Camera.main is set.
		if (model.Player != null)
		{
			text.AppendLine("dengue god at " + model.Player.transform.localPosition + (Camera.main != null ? ", camera at " + Camera.main.transform.localPosition : ""));
		}
		if (model.PlayerScientist != null)
		{
			text.AppendLine("scientist at " + model.PlayerScientist.transform.localPosition + " carrying " + model.PlayerScientist.ItemsCount + " dead mosquitoes");
		}
		foreach (University university in UnityEngine.Object.FindObjectsOfType<University>())
		{
			text.AppendLine(string.Format("university" + OnScreen(university.transform.position) + ": education {0} | coils {1} curtains {2} sprays {3}",
				university.EducationLevel, university.PesticideCoilsReserve, university.PesticideCurtainsReserve, university.PesticideSpraysReserve));
		}
		// Villager and mosquito counts share one dictionary keyed by runtime type name; sick
		// counts villagers whose InfectedType is non-zero.
		Dictionary<string, int> kinds = new Dictionary<string, int>();
		int sick = 0;
		foreach (Villager villager in model.Villagers)
		{
			string kind = villager.GetType().Name;
			kinds[kind] = (kinds.ContainsKey(kind) ? kinds[kind] : 0) + 1;
			sick += villager.InfectedType != 0 ? 1 : 0;
		}
		foreach (AedesMinion aedes in model.AedesMinions)
		{
			string kind = aedes.GetType().Name;
			kinds[kind] = (kinds.ContainsKey(kind) ? kinds[kind] : 0) + 1;
		}
		List<string> counts = new List<string>();
		foreach (KeyValuePair<string, int> pair in kinds)
		{
			counts.Add(pair.Key + " " + pair.Value);
		}
		List<string> items = new List<string>();
		foreach (ConsumableItem item in UnityEngine.Object.FindObjectsOfType<ConsumableItem>())
		{
			items.Add(item.GetType().Name + " at " + item.transform.localPosition + OnScreen(item.transform.position));
		}
		foreach (AedesBountyItem item in UnityEngine.Object.FindObjectsOfType<AedesBountyItem>())
		{
			items.Add("AedesBountyItem at " + item.transform.localPosition + OnScreen(item.transform.position));
		}
		text.AppendLine("on the map: " + string.Join(", ", counts) + " | sick villagers " + sick);
		text.AppendLine("items: " + string.Join(", ", items));
		// Trims the final newline, so Run's AppendLine of this reply adds no blank line before
		// Status.
		return text.ToString().TrimEnd();
	}

	// where the main camera shows a point, in whole pixels, as " on screen (px, py)": the point that a touch there
	// reaches, the inverse of the camera's ScreenPointToRay; empty when the point is behind the camera
	static string OnScreen(Vector3 point)
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			return "";
		}
		// Rotates the offset into the camera's frame, where z is the depth along the view
		// direction.
		Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (point - camera.transform.position);
		if (local.z <= 0f)
		{
			return "";
		}
		// The focal length in pixels comes from the vertical field of view: for a height of 600 at
		// 60°, 300/tan 30° ≈ 519.6, so with a width of 800, local (1, 0, 10) maps to x = 0.1·519.6
		// + 400 ≈ 452.
		float focal = Screen.height * 0.5f / (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return string.Format(" on screen ({0}, {1})", Mathf.RoundToInt(local.x / local.z * focal + Screen.width * 0.5f),
			Mathf.RoundToInt(local.y / local.z * focal + Screen.height * 0.5f));
	}
}
