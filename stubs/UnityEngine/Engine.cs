// The start's hooks into the Unity engine stand-in (no Unity counterpart): register scenes and prefabs,
// step one frame, press a touch or a key, seed the random numbers, choose the PlayerPrefs file.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		public static string PrefsFile = Environment.GetEnvironmentVariable("MOSQUITOWAR_PREFS") ?? "mosquitowar.prefs";
		public static bool QuitRequested;

		public static IList<string> LoadedScenes { get { return Runtime.LoadedScenes; } }
		public static IList<string> Errors { get { return Runtime.Errors; } }

		public static void RegisterScene(string name, Action build) { Runtime.Scenes[name] = build; }

		// built the first time Resources.Load asks for it; a loaded prefab itself never runs
		public static void RegisterPrefab(string path, Func<Object> build) { Resources.Builders[path] = build; }

		public static void Step() { Runtime.Step(); }
		public static void Touch(Vector2 position) { Input.Finger = position; }
		public static void Lift() { Input.Finger = null; }
		public static void HoldKey(KeyCode key) { Input.Held.Add(key); }
		public static void ReleaseKey(KeyCode key) { Input.Held.Remove(key); }
		public static void Seed(int seed) { Random.Seed(seed); }

		// destroys every object and forgets the frame's state, for a fresh start
		public static void Reset()
		{
			Runtime.Reset();
			Input.Reset();
			Time.Reset();
			QuitRequested = false;
		}
	}
}
