/*
 * The base for panels that react to input. While the component is enabled, its InputReceived
 * handler is subscribed to the input manager's event, and subclasses decide what each action does.
 */
using UnityEngine;

[RequireComponent(typeof(DorsaNix.PanelFade))]
public abstract class InteractivePanel : Panel
{
    public virtual void OnEnable()
    {
        if (Singleton<InputManager>.Instance != null)
        {
            Singleton<InputManager>.Instance.InputReceived += InputReceived;
        }
    }

    public virtual void OnDisable()
    {
        if (Singleton<InputManager>.Instance != null)
        {
            Singleton<InputManager>.Instance.InputReceived -= InputReceived;
        }
    }

    abstract public void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null);
}
