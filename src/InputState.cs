/// <summary>
/// UNKNOWN is first, so default(InputState) is the invalid state rather than PRESSED.
/// </summary>
public enum InputState
{
    //invalid state
    UNKNOWN,

    PRESSED,
    RELEASED
};
