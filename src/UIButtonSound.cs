/*
 * Plays a click sound when the button is pressed and a hover sound when the pointer enters. Either
 * sound may be left unset, and leaving the button plays nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonSound : UIBaseButton
{
    public ValsaNex.SoundControl.Sound hoverSound;
    public ValsaNex.SoundControl.Sound clickSound;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void ButtonInteracted()
    {
        if (clickSound != null)
        {
            clickSound.Play();
        }
    }

    protected override void HoverOn()
    {
        if (hoverSound != null)
        {
            hoverSound.Play();
        }
    }
}
