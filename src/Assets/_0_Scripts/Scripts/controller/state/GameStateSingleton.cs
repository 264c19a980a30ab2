/*
 * A game state becomes its type's single instance on Awake and registers with StateManager under
 * its class name without the leading "State". Update runs OnUpdate, and OnBackKey on Escape, only
 * while that name is current.
 */
using UnityEngine;

public abstract class GameStateSingleton<T> : MonoBehaviour, IGameState where T : GameStateSingleton<T>
{
	private static T s_instance;
	private string m_stateName;

	public static T Instance
	{
		get { return s_instance; }
	}

	void Awake()
	{
		s_instance = (T)this;
		// For example, StateMainMenu registers as "MainMenu".
		m_stateName = typeof(T).Name.Substring("State".Length);
		StateManager.Instance.Register(m_stateName, this);
	}

	void Update()
	{
		if (StateManager.Instance.CurrentStateName == m_stateName)
		{
			OnUpdate();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnBackKey();
			}
		}
	}

	public abstract void OnEnter();
	public abstract void OnUpdate();
	public abstract void OnExit();
	public abstract void OnBackKey();
}
