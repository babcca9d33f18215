/*
 * Names two interpolation choices, Smooth and Linear, as an enumeration.
 */
namespace DorsaNix
{
	public enum LerpSmoothness { Smooth, Linear }
}
