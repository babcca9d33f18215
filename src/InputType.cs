/// <summary>
/// DEFAULT is first, so an unassigned InputType falls back to it.
/// </summary>
public enum InputType
{
    DEFAULT, //used for unknown input type
    DESKTOP,
    MOBILE,
    X360,
    XONE,
	PS4
};
