/*
 * A button that quits the application when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIQuitButton : UIBaseButton
{
    protected override void ButtonInteracted()
    {
        Application.Quit();
    }
}
