/*
 * Lists four directions in clockwise order starting from left: left, up, right, down.
 */
namespace ValsaNex
{
	public enum Direction { left, up, right, down };
}
