using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tracks hover so HoverOn and HoverOff fire once per pointer entry and exit, and not while the
/// button is non-interactable.
/// </summary>
public class UIBaseButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    protected Button button;
    protected bool hovering;

    /// <summary>
    /// Requires a Button on the same object; subclasses must call base.Awake so the click is
    /// hooked.
    /// </summary>
    protected virtual void Awake()
    {
        button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(ButtonInteracted);
    }



    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!button.interactable) return;

        if (!hovering)
        {
            hovering = true;
            HoverOn();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Disabling the button while hovered leaves hovering set, so the next entry does not fire
        // HoverOn.
        if (!button.interactable) return;

        if (hovering)
        {
            hovering = false;
            HoverOff();
        }
    }

    protected virtual void ButtonInteracted()
    {
    }
    protected virtual void HoverOn()
    {
    }
    protected virtual void HoverOff()
    {
    }
}
