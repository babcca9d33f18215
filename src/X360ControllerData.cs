/*
 * Holds the latest input state of one pad: buttons, thumbsticks and triggers. X360InputManager
 * overwrites these fields every frame, and ButtonL2 and ButtonR2 carry the trigger axes reduced to
 * pressed or released.
 */
using System;
using UnityEngine;

[Serializable]
public class X360ControllerData
{
	public bool ButtonA;

	public bool ButtonB;

	public bool ButtonX;

	public bool ButtonY;

	public Vector2 LeftThumb;

	public Vector2 RightThumb;

	public bool ButtonL1;

	public bool ButtonR1;

	public float L2;

	public bool ButtonL2;

	public float R2;

	public bool ButtonR2;

	public bool ButtonStart;

	public X360ControllerData()
	{
		this.ButtonA = false;
		this.ButtonB = false;
		this.ButtonX = false;
		this.ButtonY = false;
		this.LeftThumb = Vector2.zero;
		this.RightThumb = Vector2.zero;
		this.ButtonL1 = false;
		this.ButtonR1 = false;
		this.L2 = 0f;
		this.R2 = 0f;
		this.ButtonStart = false;
	}
}
