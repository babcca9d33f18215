/// <summary>
/// Selects between TRANSFORM and ROTATION as the two kinds of shake.
/// </summary>
public enum ShakeType { TRANSFORM, ROTATION }
