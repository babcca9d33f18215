/*
 * Two-state switch value whose members are on and off.
 */
namespace ValsaNex
{
	public enum OnOff { on, off };
}
