/// <summary>
/// Distinguishes two gamepad slots, P1 and P2, as enum values.
/// </summary>
public enum Gamepad { P1, P2 }
