/*
 * An in-game panel where a pressed Cancel action opens the exit confirmation state instead of
 * quitting directly.
 */
using UnityEngine;

public class GamePanel : InteractivePanel
{
    public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null)
    {
        if (action == InputAction.CANCEL && state == InputState.PRESSED) { Singleton<GameStateManager>.Instance.ChangeState(Gamestate.CONFIRM); }
    }
}
