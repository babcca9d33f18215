/*
 * A click hides deactivateObj and then shows activateObj; either may be null. If both name the
 * same object, it ends up active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISwapButton : UIBaseButton
{
    public GameObject activateObj;
    public GameObject deactivateObj;

    protected override void ButtonInteracted()
    {
        if (deactivateObj != null)
        {
            deactivateObj.SetActive(false);
        }
        if (activateObj != null)
        {
            activateObj.SetActive(true);
        }
    }
}
