/// <summary>
/// Enter and exit hooks that StateManager calls when switching to or from a registered state.
/// </summary>
public interface IGameState
{
	void OnEnter();
	void OnExit();
}
