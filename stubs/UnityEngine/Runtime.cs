// Stand-in for the Unity engine's player loop, written for this project; not Unity's code.
// Messages found by name (Awake, OnEnable, OnDisable, Start, Update, LateUpdate), Instantiate as Unity's
// serialisation does it, Destroy at the end of the frame, scenes built at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<string, bool>> s_pendingLoads = new List<KeyValuePair<string, bool>>();
		static readonly List<Component> s_deferred = new List<Component>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly List<string> LoadedScenes = new List<string>();
		internal static readonly List<string> Errors = new List<string>();
		static int s_assetDepth;
		static int s_deferDepth;

		internal static bool BuildingAsset { get { return s_assetDepth > 0; } }

		internal static Object BuildAsset(Func<Object> build)
		{
			s_assetDepth++;
			try
			{
				return build();
			}
			finally
			{
				s_assetDepth--;
			}
		}

		internal static void Register(GameObject go)
		{
			if (!go.m_isAsset)
			{
				s_objects.Add(go);
			}
		}

		internal static List<GameObject> LiveObjects()
		{
			s_objects.RemoveAll(delegate(GameObject go) { return go.m_destroyed; });
			return new List<GameObject>(s_objects);
		}

		internal static void Send(object target, string message)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!s_methods.TryGetValue(key, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				s_methods[key] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				string error = type.Name + "." + message + ": " + e.InnerException;
				Errors.Add(error);
				Console.Error.WriteLine(error);
			}
		}

		static void Awaken(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			if (behaviour == null || behaviour.m_awoken || component.m_destroyed)
			{
				return;
			}
			behaviour.m_awoken = true;
			s_behaviours.Add(behaviour);
			Send(behaviour, "Awake");
			if (behaviour.m_enabled && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
			{
				Send(behaviour, "OnEnable");
			}
		}

		internal static void Added(Component component)
		{
			GameObject go = component.gameObject;
			if (go.m_isAsset)
			{
				return;
			}
			if (s_deferDepth > 0)
			{
				s_deferred.Add(component);
			}
			else if (go.activeInHierarchy)
			{
				Awaken(component);
			}
		}

		static void Flush()
		{
			if (s_deferDepth > 0)
			{
				return;
			}
			List<Component> pending = new List<Component>(s_deferred);
			s_deferred.Clear();
			foreach (Component c in pending)
			{
				if (!c.m_destroyed && c.gameObject.activeInHierarchy)
				{
					Awaken(c);
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.m_isAsset || s_deferDepth > 0 || was == go.activeInHierarchy)
			{
				return;
			}
			Propagate(go, was, true);
		}

		static void Propagate(GameObject go, bool was, bool root)
		{
			if (!root && !go.m_activeSelf)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.m_destroyed)
				{
					continue;
				}
				if (was && b.m_awoken && b.m_enabled)
				{
					Send(b, "OnDisable");
				}
				else if (!was && !b.m_awoken)
				{
					Awaken(b);
				}
				else if (!was && b.m_enabled)
				{
					Send(b, "OnEnable");
				}
			}
			foreach (Transform child in go.transform)
			{
				Propagate(child.gameObject, was, false);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (behaviour.m_awoken && !behaviour.gameObject.m_isAsset && behaviour.gameObject.activeInHierarchy)
			{
				Send(behaviour, behaviour.m_enabled ? "OnEnable" : "OnDisable");
			}
		}

		// ---- Instantiate: a new tree, fields copied as Unity's serialisation does, references re-pointed

		internal static Object Instantiate(Object original)
		{
			// Only GameObjects and Components are handled here; any other Object fails the cast.
			// Unity's Instantiate also copies other objects, such as a ScriptableObject.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			s_deferDepth++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map, pairs);
				clone.name = source.name + "(Clone)";
				for (int i = 0; i < pairs.Count; i += 2)
				{
					CopyFields(pairs[i], pairs[i + 1], map);
				}
			}
			finally
			{
				s_deferDepth--;
			}
			Flush();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.m_activeSelf = source.m_activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			map[source] = go;
			map[source.transform] = go.transform;
			pairs.Add(source.transform);
			pairs.Add(go.transform);
			foreach (Component c in source.m_components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				s_deferred.Add(copy);
				map[c] = copy;
				pairs.Add(c);
				pairs.Add(copy);
			}
			foreach (Transform child in source.transform)
			{
				CloneTree(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						continue;
					}
					f.SetValue(target, CloneValue(f.GetValue(source), map));
				}
			}
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			// A null field whose type is a serializable class stays null in the copy here. Unity's
			// serializer gives the copy a new instance instead.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CloneValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					copy.Add(CloneValue(item, map));
				}
				return copy;
			}
			if (value.GetType().IsSerializable)
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Here an object whose type is not serializable is shared by the original and the
			// copy. Unity's serializer skips such a field, so the copy keeps the value its own
			// initializer gave it.
			return value;
		}

		// ---- Destroy, DontDestroyOnLoad, FindObjectsOfType

		internal static void Destroy(Object obj)
		{
			if (obj && !s_destroyQueue.Contains(obj))
			{
				s_destroyQueue.Add(obj);
			}
		}

		/// <summary>
		/// This stub never sends OnDestroy. Unity sends it to each awoken behaviour as its object
		/// is destroyed.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				Behaviour b = c as Behaviour;
				if (b != null && b.m_awoken && b.m_enabled && c.gameObject.activeInHierarchy)
				{
					Send(b, "OnDisable");
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			if (go.activeInHierarchy && !go.m_isAsset)
			{
				Propagate(go, true, true);
			}
			if (go.transform.parent != null)
			{
				go.transform.parent.m_children.Remove(go.transform);
			}
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
			}
			foreach (Transform child in go.transform.m_children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		internal static void Keep(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.m_keep = true;
			}
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		// ---- scenes and the frame

		internal static void LoadLevel(string name, bool additive)
		{
			s_pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		static void ProcessLoads()
		{
			while (s_pendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = s_pendingLoads[0];
				s_pendingLoads.RemoveAt(0);
				if (!load.Value)
				{
					foreach (GameObject go in LiveObjects())
					{
						if (go.transform.parent == null && !go.m_keep)
						{
							DestroyNow(go);
						}
					}
					LoadedScenes.Clear();
				}
				Action build;
				if (!Scenes.TryGetValue(load.Key, out build))
				{
					Errors.Add("Scene '" + load.Key + "' is not registered");
					continue;
				}
				LoadedScenes.Add(load.Key);
				s_deferDepth++;
				try
				{
					build();
				}
				finally
				{
					s_deferDepth--;
				}
				Flush();
			}
		}

		/// <summary>
		/// Only Start, Update and LateUpdate run in this frame. Unity's frame also runs
		/// FixedUpdate, coroutines and physics.
		/// </summary>
		internal static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			s_behaviours.RemoveAll(delegate(Behaviour b) { return b.m_destroyed; });
			Behaviour[] snapshot = s_behaviours.ToArray();
			foreach (Behaviour b in snapshot)
			{
				if (!b.m_destroyed && !b.m_started && b.isActiveAndEnabled)
				{
					b.m_started = true;
					Send(b, "Start");
				}
			}
			foreach (string message in new string[] { "Update", "LateUpdate" })
			{
				foreach (Behaviour b in snapshot)
				{
					if (!b.m_destroyed && b.m_started && b.isActiveAndEnabled)
					{
						Send(b, message);
					}
				}
			}
			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			ProcessLoads();
		}

		internal static void Reset()
		{
			foreach (GameObject go in LiveObjects())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_destroyQueue.Clear();
			s_pendingLoads.Clear();
			s_deferred.Clear();
			LoadedScenes.Clear();
			Errors.Clear();
		}
	}
}
