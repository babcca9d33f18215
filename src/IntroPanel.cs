/*
 * Skips the intro. Half a second after entering INTRO, and only if the object is active, it starts
 * a coroutine that waits one frame and then changes the state to GAME.
 */
using System.Collections;
using UnityEngine;

public class IntroPanel : Panel
{
    private void Start()
    {
        Singleton<GameStateManager>.Instance.StateChanged += GameStateChanged;
    }

    private void GameStateChanged(Gamestate newState)
    {
        if (newState == Gamestate.INTRO)
        {
            Invoke("PlayIntro", 0.5f);
        }
    }

    public void PlayIntro()
    {
        Debug.Log("<color=blue>INTRO PANEL AUTO SKIPPED!</color>");
        if (gameObject.activeSelf)
        {
            StartCoroutine(PlayIntroRoutine());
        }
    }

    IEnumerator PlayIntroRoutine()
    {
        yield return null;
        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.GAME);
    }
}
