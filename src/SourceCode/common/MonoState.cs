/*
 * Each frame Update calls the current state's action, which is the first one added until
 * ChangeState picks another registered id. An unknown id, or an id that is added twice, throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonoState : MonoBehaviour
{
	private Dictionary<int, System.Action> m_states = new Dictionary<int, System.Action>();
	private System.Action m_currentState;

	protected void AddState(int id, System.Action action)
	{
		m_states.Add(id, action);
		if (m_currentState == null)
		{
			m_currentState = action;
		}
	}

	protected void ChangeState(int id)
	{
		m_currentState = m_states[id];
	}

	void Update()
	{
		m_currentState();
	}
}
