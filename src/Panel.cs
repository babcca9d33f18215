using UnityEngine;

[RequireComponent(typeof(DorsaNix.PanelFade))]
public abstract class Panel : MonoBehaviour
{
    public PanelType Type;
    public Gamestate State;
    public DorsaNix.PanelFade FadeScript;

    protected bool _isTransitioning;
    protected bool _isActive;

    /// <summary>
    /// Only a panel whose object is inactive is faded in; a suspended panel that is still active
    /// takes input again.
    /// </summary>
    public virtual void ActivatePanel()
    {
        if (!gameObject.activeSelf) // if not currently active
        {
            FadeScript.FadeIn();
        }
        _isTransitioning = false;
        _isActive = true;
    }

    public virtual void DeactivatePanel(bool onlySuspend = false)
    {
        // Cleared even when suspended, so a suspended base panel stops taking input.
        _isActive = false; //set state to inactive so any controls are ignored

        //onlySuspend flag is true, this means the view does not need to close. Used for base view with subviews active
        if (!onlySuspend)
        {
            if (gameObject.activeSelf)
            {
                FadeScript.FadeOut();
            }
        }
    }
}
