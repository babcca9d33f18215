/*
 * A game-over panel whose retry and menu buttons work only after a delay. Entering GAMEOVER
 * schedules ResetGameScene at one second and EnablePanel at 1.1 seconds, and any other state turns
 * the buttons off again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameoverPanel : Panel
{
    public Text FinalScoreText;

    private void Awake()
    {
        // Starts off, so the buttons do nothing before the first game over.
        _isActive = false;
    }

    private void Start()
    {
        Singleton<GameStateManager>.Instance.StateChanged += GameStateChanged;
    }

    private void GameStateChanged(Gamestate newState)
    {
        if (newState == Gamestate.GAMEOVER)
        {
            // Invoke finds these methods by name, so renaming them breaks both calls.
            Invoke("ResetGameScene", 1f);
            Invoke("EnablePanel", 1.1f);
        }
        else
        {
            _isActive = false;
        }
    }

    public void ResetGameScene()
    {
    }

    public void EnablePanel()
    {
        _isActive = true;
    }

    public void OnRetryButtonClick()
    {
        if (_isActive)
        {
            Singleton<GameStateManager>.Instance.ChangeState(Gamestate.INTRO);
        }
    }

    public void OnMenuButtonClick()
    {
        if (_isActive)
        {
            Singleton<GameStateManager>.Instance.ChangeState(Gamestate.START);
        }
    }
}
