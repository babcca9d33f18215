/*
 * Describes one press or release edge of a single key on one pad.
 */
using System;

public class X360InputEventArgs : EventArgs
{
	public Gamepad ControllerId;

	public X360KeyType button;

	public bool down;
}
