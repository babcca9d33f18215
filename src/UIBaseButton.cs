using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tracks hover so HoverOn and HoverOff fire once per pointer entry and exit; HoverOn does not
/// fire while the button is non-interactable.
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
        // Also ends a hover when the button was disabled while hovered, so the next entry fires
        // HoverOn.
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
