/*
 * On enable, hides every listed object and fires the animator's Play trigger. OnAnimationDone then
 * activates the gameplay object.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroHandler : MonoBehaviour
{
    public Animator introAnim;
    public List<GameObject> deactivateObjs;
    public GameObject gameplayObject;

    void OnEnable()
    {
        for (int i = 0; i < deactivateObjs.Count; i++)
            deactivateObjs[i].SetActive(false);
        introAnim.SetTrigger("Play");
    }

    public void OnAnimationDone()
    {
        gameplayObject.SetActive(true);
    }
}
