/*
 * Keeps states by name and switches between them. SetState calls OnExit on the current state, then
 * looks up the new name and calls its OnEnter. Registering a name again replaces the earlier
 * state.
 */
using System.Collections.Generic;

public class StateManager : Singleton<StateManager>
{
	private Dictionary<string, IGameState> m_states = new Dictionary<string, IGameState>();
	private string m_currentStateName;
	private IGameState m_currentState;

	public string CurrentStateName
	{
		get { return m_currentStateName; }
	}

	public void Register(string name, IGameState state)
	{
		m_states[name] = state;
	}

	public void SetState(string name)
	{
		if (m_currentState != null)
		{
			m_currentState.OnExit();
		}
		m_currentStateName = name;
		// An unknown name still becomes current, but with no state object, so no OnEnter runs and
		// the next switch calls no OnExit.
		m_states.TryGetValue(name, out m_currentState);
		if (m_currentState != null)
		{
			m_currentState.OnEnter();
		}
	}
}
