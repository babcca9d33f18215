/// <summary>
/// Pairs a float input value with a Vector2 screen position in one struct.
/// </summary>
public struct InputData
{
	public float value;
	public UnityEngine.Vector2 screenPos;
}
