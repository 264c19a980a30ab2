/*
 * A game state whose lifecycle hooks do nothing; its one action switches the state manager to
 * "Settings".
 */
using UnityEngine;

public class StateMainMenu: GameStateSingleton<StateMainMenu>
{
	public override void OnEnter()
	{
	}

	public override void OnUpdate()
	{

	}

	public override void OnExit()
	{

	}

	public override void OnBackKey()
	{

	}

	public void OnButtonSettingsClicked()
	{
		StateManager.Instance.SetState("Settings");
	}

}
