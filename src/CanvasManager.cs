using UnityEngine;

//This is the main UI controller and is the head of the hierarchy.
//It will handle changing canvases based on global events and other events.
public class CanvasManager : MonoBehaviour
{
    private Canvas _canvasRoot;
    private Panel[] _allPanels;
    private Panel _found;

    private void Start()
    {
        // Subscribes before the start state is set, so the first change is seen.
        Singleton<GameStateManager>.Instance.StateChanged += GameStateChanged;

        _canvasRoot = gameObject.GetComponent<Canvas>();

        if (_canvasRoot == null)
        {
            Debug.Log("<color=red>CanvasManager root canvas not found!</color> <i>Please check if the CanvasManager script is attached to the canvas root game object! Canvas and game not initialized, gotta fix this first.</i>");
            return;
        }

        InitializeCanvas();
        InitializeGame();
    }

    private void InitializeCanvas()
    {
        //Create a list of all panels in the UI
        _allPanels = _canvasRoot.GetComponentsInChildren<Panel>();
    }

    /// <summary>
    /// Turns the root canvas on because it may start off, then enters START.
    /// </summary>
    private void InitializeGame()
    {
        if (!_canvasRoot.gameObject.activeSelf)
        {
            _canvasRoot.gameObject.SetActive(true); //Since by default UI system main canvas is off in game start (pre init)
        }

        Singleton<GameStateManager>.Instance.ChangeState(Gamestate.START);
    }

    private void GameStateChanged(Gamestate newState)
    {
        CheckPanelsForState(newState);
    }

    private void CheckPanelsForState(Gamestate newState)
    {
        Panel foundPanel = FindPanel(newState);

        if (foundPanel == null)
        {
            return;
        }

        // The type of the panel matching the new state decides how the others react: an overlay
        // only suspends them, a base panel closes them.
        if (foundPanel.Type == PanelType.OVERLAY)
        {
            for (int i = 0; i < _allPanels.Length; i++)
            {
                if (_allPanels[i].State == newState)
                {
                    _allPanels[i].ActivatePanel();
                }
                else
                {
                    //pass flag to stop the view closing when a new substate is activated. this allows the view to stay alive to all the subviews
                    _allPanels[i].DeactivatePanel(true);
                }
            }
        }
        else if (foundPanel.Type == PanelType.BASE)
        {
            for (int i = 0; i < _allPanels.Length; i++)
            {
                if (_allPanels[i].State == newState)
                {
                    _allPanels[i].ActivatePanel();
                }
                else
                {
                    _allPanels[i].DeactivatePanel();
                }
            }
        }
    }

    /// <summary>
    /// Returns the last matching panel when several share a state, and null when none do; a null
    /// result leaves every panel as it was.
    /// </summary>
    private Panel FindPanel(Gamestate state)
    {
        _found = null;

        for (int i = 0; i < _allPanels.Length; i++)
        {
            if (_allPanels[i].State == state)
            {
                _found = _allPanels[i];
            }
        }

        return _found;
    }
}
