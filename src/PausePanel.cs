/*
 * Switches to the GAME state on any CANCEL action; repeating the current state is ignored.
 */
using UnityEngine;

public class PausePanel : InteractivePanel
{
	public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null)
	{
		if (action == InputAction.CANCEL)
		{
			GameStateManager.Instance.ChangeState(Gamestate.GAME);
		}
		
		
	}
}
