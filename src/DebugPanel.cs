/*
 * A debug panel whose return button goes back to the previous game state; it ignores all input
 * actions.
 */
using UnityEngine;

public class DebugPanel : InteractivePanel
{
    public void OnReturnButtonClick()
    {
        Singleton<GameStateManager>.Instance.GoToPreviousState();
    }

    public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null)
    {
    }
}
