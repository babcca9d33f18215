/// <summary>
/// Identifies up to eight players; UNKNOWN is the zero and default value.
/// </summary>
public enum PlayerId { UNKNOWN, ONE, TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT }
