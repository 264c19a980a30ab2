/*
 * Gives each MonoBehaviour subclass T a single static Instance: one found in the scene, or else a
 * new GameObject named after T. Whichever T ran Awake last then replaces it.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(T)) as T;
				if (s_instance == null)
				{
					s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return s_instance;
		}
	}

	private void Awake()
	{
		s_instance = (T)this;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
