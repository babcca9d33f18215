/*
 * The main menu, driven by both buttons and input actions. Up and Down move a highlighted index
 * through MenuOptionButtons, Confirm invokes that button's onClick, and the button handlers switch
 * game states. Each option's highlight effect is cached once in Awake, at the same index as its
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : InteractivePanel
{
    public GameObject[] MenuOptionButtons;

    private DorsaNix.IEffect[] _menuOptionEffects;

    /// <summary>
    /// The highlighted option starts at 0 and stays between 0 and Length - 1.
    /// </summary>
    private int _currentMenuOption;

    private void Awake()
    {
        CacheMenuOptions();
    }

    public override void InputReceived(InputAction action, InputState state = InputState.UNKNOWN, InputData? data = null)
    {
        if (!_isActive) { return; }
        if (action == InputAction.DOWN && state == InputState.PRESSED) { NextOption(); }
        if (action == InputAction.UP && state == InputState.PRESSED) { PreviousOption(); }
        if (action == InputAction.CONFIRM && state == InputState.PRESSED) { SelectOption(); }
    }

    #region Menu Option Functions

    private void CacheMenuOptions()
    {
        int size = MenuOptionButtons.Length;
        _menuOptionEffects = new DorsaNix.IEffect[size];

        for (int i = 0; i < size; i++)
        {
            // Each button needs an IEffect on itself or a child; otherwise its slot stays null.
            _menuOptionEffects[i] = MenuOptionButtons[i].GetComponentInChildren<DorsaNix.IEffect>();
        }
    }

    private void NextOption()
    {
        // Stops at the last option instead of wrapping; with three options, index 2 stays at 2.
        if (_currentMenuOption < MenuOptionButtons.Length - 1)
        {
            _currentMenuOption++;

            HandleHighlightSelect(_currentMenuOption);
        }
    }

    private void PreviousOption()
    {
        if (_currentMenuOption > 0)
        {
            _currentMenuOption--;

            HandleHighlightSelect(_currentMenuOption);
        }
    }

    private void SelectOption()
    {
        // Clicks the highlighted button through its onClick, so a confirm action runs the same
        // handlers as a mouse click. The button needs a Button component.
        MenuOptionButtons[_currentMenuOption].GetComponent<Button>().onClick.Invoke();
    }

    private void HandleHighlightSelect(int option)
    {
        // Exactly one effect runs, the one at option; all the others are stopped.
        for (int i = 0; i < MenuOptionButtons.Length; i++)
        {
            if (option != i)
            {
                _menuOptionEffects[i].StopEffect();
            }
            else
            {
                _menuOptionEffects[i].StartEffect();
            }
        }
    }

    private void ClearHighlights()
    {
        for (int i = 0; i < MenuOptionButtons.Length; i++)
        {
            _menuOptionEffects[i].StopEffect();
        }
    }

    #endregion Menu Option Functions

    #region Button Functions

    public void OnStartButtonClick()
    {
        Debug.Log("start button click");
        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.INTRO);
    }

    public void OnOptionsButtonClick()
    {
        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.OPTIONS);
    }

    public void OnExitButtonClick()
    {
        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.CONFIRM);
    }

    public void OnDebugButtonClick()
    {
        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.DEBUG);
    }

    #endregion Button Functions

    /// <summary>
    /// A suspended menu stays open with all highlights cleared and ignores input; only a full
    /// deactivate fades it out.
    /// </summary>
    public override void DeactivatePanel(bool onlySuspend = false)
    {
        if (onlySuspend)
        {
            // Clearing highlights keeps _currentMenuOption, so after the menu resumes, the next Up
            // or Down moves from the old option.
            ClearHighlights();
        }
        base.DeactivatePanel(onlySuspend);
    }
}
