/*
 * Receives pointer-down events on this object and does nothing with them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonDownHandler : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
