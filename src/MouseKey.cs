/// <summary>
/// Enumerates three mouse inputs: left button, right button and scroll.
/// </summary>
public enum MouseKey { LEFT , RIGHT, SCROLL }
