using UnityEngine;

/// <summary>
/// Tracks the current state plus a back-stack of the states left behind, and raises StateChanged on
/// every move.
/// </summary>
public class GameStateManager : Singleton<GameStateManager>
{
    private Gamestate currentState;
    private StackList<Gamestate> statesStack = new StackList<Gamestate>();
	
    public Gamestate CurrentState => currentState;
    
    public event StateChangeEventHandler StateChanged;
    public delegate void StateChangeEventHandler(Gamestate newState);

    /// <summary>
    /// Ignores the request when it matches the current state.
    /// The very first call pushes the default value of currentState.
    /// </summary>
    public void ChangeState(Gamestate newState)
    {
	    if (statesStack.GetStackCount() > 0)
	    {
		    if (currentState.Equals(newState))
		    {
			    return;
		    }
	    }
	    statesStack.Push(currentState);
	    currentState = newState;
	    StateChanged?.Invoke(currentState);
    }

    /// <summary>
    /// With an empty stack this does nothing, and StateChanged is not raised.
    /// </summary>
    public void GoToPreviousState()
    {
	    if (statesStack.GetStackCount() > 0)
	    {
		    currentState = statesStack.Pop();
		    StateChanged?.Invoke(currentState);
	    }
	}
    
}
