/*
 * Confirms or cancels quitting. A pressed Confirm action or the confirm button quits the
 * application, and a pressed Cancel action or the cancel button returns to the previous game
 * state.
 */
using UnityEngine;

public class ExitconfirmPanel : InteractivePanel
{
    public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null)
    {
        Debug.Log("Input received");
        // Only the PRESSED state acts, so any other state of the same action is ignored.
        if (action == InputAction.CANCEL && state == InputState.PRESSED) { Cancel(); }
        if (action == InputAction.CONFIRM && state == InputState.PRESSED) { Confirm(); }
    }

    public void OnConfirmButtonClick()
    {
        Confirm();
    }

    public void OnCancelButtonClick()
    {
        Cancel();
    }

    void Confirm()
    {
        Quit();
    }

    void Cancel()
    {
        Singleton<GameStateManager>.Instance.GoToPreviousState();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
