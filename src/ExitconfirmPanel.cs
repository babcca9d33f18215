using UnityEngine;

public class ExitconfirmPanel : InteractivePanel
{
    public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = default(InputData?))
    {
        Debug.Log("Input received");
        // Reacts to any input state, not just presses.
        if (action == InputAction.CANCEL) { Cancel(); }
        if (action == InputAction.CONFIRM) { Confirm(); }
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
