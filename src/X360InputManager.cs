/*
 * Polls two pads every frame through Input Manager names built from a per-pad prefix and a suffix,
 * such as X360P1_A. The result goes into one X360ControllerData per pad, and the static
 * ButtonChanged event is raised on each press or release edge. Buttons use Unity's down and up
 * frames. Triggers are axes whose crossing of zero becomes L2 and R2 edges, and both sticks are
 * zeroed inside DeadzoneBuffer. Update handles P1 before P2, so in one frame P1's events fire
 * first.
 */
using System;
using UnityEngine;

public class X360InputManager : Singleton<X360InputManager>
{
	[Tooltip("Deadzone amount in both negative and postive fields")]
	public float DeadzoneBuffer;

	private string[] _gamepads;

	/// <summary>
	/// Indexed by the Gamepad value cast to int, so that value must lie in 0..1.
	/// </summary>
	private X360ControllerData[] _controllers;

	/// <summary>
	/// Starting from an empty delegate lets the event be raised with no subscribers and no null
	/// check.
	/// </summary>
	public static event EventHandler<X360InputEventArgs> ButtonChanged = delegate(object a, X360InputEventArgs b)
	{
	};

	public X360ControllerData P1Input
	{
		get
		{
			return this._controllers[0];
		}
		// The setter ignores its value; pad data changes only through the object the getter
		// returns.
		protected set
		{
		}
	}

	public X360ControllerData P2Input
	{
		get
		{
			return this._controllers[1];
		}
		protected set
		{
		}
	}

	/// <summary>
	/// Holds the result of the last CheckGamePadCount call; Update does not refresh it.
	/// </summary>
	public int _gamepadsCount { get; protected set; }

	private void Awake()
	{
		// Both slots are filled before the first Update, which writes straight into them.
		this._controllers = new X360ControllerData[2];
		this._controllers[0] = new X360ControllerData();
		this._controllers[1] = new X360ControllerData();
	}

	private void Update()
	{
		this.UpdateX360Controller(Gamepad.P1);
		this.UpdateX360Controller(Gamepad.P2);
	}

	public void CheckGamePadCount()
	{
		// The count is rebuilt from zero on each call, and entries with empty names are skipped. A
		// list of one named and one empty entry gives 1.
		this._gamepadsCount = 0;
		this._gamepads = Input.GetJoystickNames();
		for (int i = 0; i < this._gamepads.Length; i++)
		{
			if (this._gamepads[i].Length > 0)
			{
				this._gamepadsCount++;
			}
		}
	}

	private void UpdateX360Controller(Gamepad gamepad)
	{
		string pName;
		if (gamepad == Gamepad.P1)
		{
			pName = X360InputManager.P1Name;
		}
		else
		{
			pName = X360InputManager.P2Name;
		}
		// UpdateLeftThumb reads the left stick through this field, so it must be set before that
		// call.
		this._currentGamePadString = pName;
		// GetButtonDown is true only on the frame of the press and GetButtonUp only on the frame
		// of release, so each edge sends one event. The else means a release is not checked in the
		// same frame as a press.
		if (Input.GetButtonDown(pName + "_A"))
		{
			this._controllers[(int)gamepad].ButtonA = true;
			// The stored flag changes before the event is raised, so handlers reading P1Input or
			// P2Input see the new state.
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.A,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_A"))
		{
			this._controllers[(int)gamepad].ButtonA = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.A,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_B"))
		{
			this._controllers[(int)gamepad].ButtonB = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.B,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_B"))
		{
			this._controllers[(int)gamepad].ButtonB = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.B,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_X"))
		{
			this._controllers[(int)gamepad].ButtonX = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.X,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_X"))
		{
			this._controllers[(int)gamepad].ButtonX = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.X,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_Y"))
		{
			this._controllers[(int)gamepad].ButtonY = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.Y,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_Y"))
		{
			this._controllers[(int)gamepad].ButtonY = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.Y,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_L1"))
		{
			this._controllers[(int)gamepad].ButtonL1 = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.L1,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_L1"))
		{
			this._controllers[(int)gamepad].ButtonL1 = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.L1,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_R1"))
		{
			this._controllers[(int)gamepad].ButtonR1 = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.R1,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_R1"))
		{
			this._controllers[(int)gamepad].ButtonR1 = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.R1,
				down = false
			});
		}
		if (Input.GetButtonDown(pName + "_Start"))
		{
			this._controllers[(int)gamepad].ButtonStart = true;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.Start,
				down = true
			});
		}
		else if (Input.GetButtonUp(pName + "_Start"))
		{
			this._controllers[(int)gamepad].ButtonStart = false;
			X360InputManager.ButtonChanged(this, new X360InputEventArgs
			{
				ControllerId = gamepad,
				button = X360KeyType.Start,
				down = false
			});
		}
		// Triggers are axes, not buttons. Their edges are turned into L2/R2 events by the trigger
		// checks.
		float leftTrigger = Input.GetAxis(pName + "_L2");
		// The raw axis value is stored first, then passed on to be compared with this pad's last
		// edge state.
		this._controllers[(int)gamepad].L2 = leftTrigger;
		this.CheckLeftTriggerDownState(gamepad, leftTrigger);
		float rightTrigger = Input.GetAxis(pName + "_R2");
		this._controllers[(int)gamepad].R2 = rightTrigger;
		this.CheckRightTriggerDownState(gamepad, rightTrigger);
		this.UpdateLeftThumb(gamepad);
		// If either axis leaves the deadzone, both raw values are kept, so a small second axis is
		// not cut off. With a buffer of 0.2, (0.5, 0.1) is kept whole, while (0.1, 0.15) becomes
		// zero.
		if (Mathf.Abs(Input.GetAxis(pName + "_RightHorizontal")) > this.DeadzoneBuffer || Mathf.Abs(Input.GetAxis(pName + "_RightVertical")) > this.DeadzoneBuffer)
		{
			float horizontal = Input.GetAxis(pName + "_RightHorizontal");
			float vertical = Input.GetAxis(pName + "_RightVertical");
			this._controllers[(int)gamepad].RightThumb = new Vector2(horizontal, vertical);
		}
		else
		{
			this._controllers[(int)gamepad].RightThumb = Vector2.zero;
		}
	}

	/// <summary>
	/// Whether each pad's left stick is outside the deadzone, set and cleared in UpdateLeftThumb.
	/// </summary>
	private bool _verticalAxisP1Down;

	private bool _verticalAxisP2Down;

	/// <summary>
	/// Handles the left stick for either pad. It uses the same per-axis deadzone
	/// test as the right stick.
	/// </summary>
	private void UpdateLeftThumb(Gamepad gamepad)
	{
		if (gamepad == Gamepad.P1)
		{
			if (Mathf.Abs(Input.GetAxis(this._currentGamePadString + "_LeftHorizontal")) > this.DeadzoneBuffer || Mathf.Abs(Input.GetAxis(this._currentGamePadString + "_LeftVertical")) > this.DeadzoneBuffer)
			{
				float horizontal = Input.GetAxis(this._currentGamePadString + "_LeftHorizontal");
				float vertical = Input.GetAxis(this._currentGamePadString + "_LeftVertical");
				// The flag is set on the first frame the stick leaves the deadzone and cleared on
				// the frame it returns.
				if (!this._verticalAxisP1Down)
				{
					this._verticalAxisP1Down = true;
				}
				this._controllers[(int)gamepad].LeftThumb = new Vector2(horizontal, vertical);
			}
			else
			{
				this._controllers[(int)gamepad].LeftThumb = Vector2.zero;
				this._verticalAxisP1Down = false;
			}
		}
		if (gamepad == Gamepad.P2)
		{
			if (Mathf.Abs(Input.GetAxis(this._currentGamePadString + "_LeftHorizontal")) > this.DeadzoneBuffer || Mathf.Abs(Input.GetAxis(this._currentGamePadString + "_LeftVertical")) > this.DeadzoneBuffer)
			{
				float horizontal = Input.GetAxis(this._currentGamePadString + "_LeftHorizontal");
				float vertical = Input.GetAxis(this._currentGamePadString + "_LeftVertical");
				if (!this._verticalAxisP2Down)
				{
					this._verticalAxisP2Down = true;
				}
				this._controllers[(int)gamepad].LeftThumb = new Vector2(horizontal, vertical);
			}
			else
			{
				this._controllers[(int)gamepad].LeftThumb = Vector2.zero;
				this._verticalAxisP2Down = false;
			}
		}
	}

	/// <summary>
	/// Turns a trigger axis into press and release edges per pad, using stored flags so an event
	/// fires only when the state flips. Any value above 0 counts as pressed, with no deadzone. A P1
	/// sequence of 0, 0.3, 0.8, 0 yields one down event at 0.3 and one up event at the final 0.
	/// </summary>
	private void CheckLeftTriggerDownState(Gamepad pad, float padValue)
	{
		if (pad == Gamepad.P1)
		{
			if (padValue > 0f)
			{
				if (!this._P1L2isDown)
				{
					this._P1L2isDown = true;
					this._controllers[(int)pad].ButtonL2 = true;
					X360InputManager.ButtonChanged(this, new X360InputEventArgs
					{
						ControllerId = pad,
						button = X360KeyType.L2,
						down = true
					});
				}
			}
			else if (padValue <= 0f && this._P1L2isDown)
			{
				this._P1L2isDown = false;
				this._controllers[(int)pad].ButtonL2 = false;
				X360InputManager.ButtonChanged(this, new X360InputEventArgs
				{
					ControllerId = pad,
					button = X360KeyType.L2,
					down = false
				});
			}
		}
		if (pad == Gamepad.P2)
		{
			if (padValue > 0f)
			{
				if (!this._P2L2isDown)
				{
					this._P2L2isDown = true;
					this._controllers[(int)pad].ButtonL2 = true;
					X360InputManager.ButtonChanged(this, new X360InputEventArgs
					{
						ControllerId = pad,
						button = X360KeyType.L2,
						down = true
					});
				}
			}
			else if (padValue <= 0f && this._P2L2isDown)
			{
				this._P2L2isDown = false;
				this._controllers[(int)pad].ButtonL2 = false;
				X360InputManager.ButtonChanged(this, new X360InputEventArgs
				{
					ControllerId = pad,
					button = X360KeyType.L2,
					down = false
				});
			}
		}
	}

	/// <summary>
	/// Same edge logic as the left trigger, for R2, with its own per-pad flags.
	/// </summary>
	private void CheckRightTriggerDownState(Gamepad pad, float padValue)
	{
		if (pad == Gamepad.P1)
		{
			if (padValue > 0f)
			{
				if (!this._P1R2isDown)
				{
					this._P1R2isDown = true;
					this._controllers[(int)pad].ButtonR2 = true;
					X360InputManager.ButtonChanged(this, new X360InputEventArgs
					{
						ControllerId = pad,
						button = X360KeyType.R2,
						down = true
					});
				}
			}
			else if (padValue <= 0f && this._P1R2isDown)
			{
				this._P1R2isDown = false;
				this._controllers[(int)pad].ButtonR2 = false;
				X360InputManager.ButtonChanged(this, new X360InputEventArgs
				{
					ControllerId = pad,
					button = X360KeyType.R2,
					down = false
				});
			}
		}
		if (pad == Gamepad.P2)
		{
			if (padValue > 0f)
			{
				if (!this._P2R2isDown)
				{
					this._P2R2isDown = true;
					this._controllers[(int)pad].ButtonR2 = true;
					X360InputManager.ButtonChanged(this, new X360InputEventArgs
					{
						ControllerId = pad,
						button = X360KeyType.R2,
						down = true
					});
				}
			}
			else if (padValue <= 0f && this._P2R2isDown)
			{
				this._P2R2isDown = false;
				this._controllers[(int)pad].ButtonR2 = false;
				X360InputManager.ButtonChanged(this, new X360InputEventArgs
				{
					ControllerId = pad,
					button = X360KeyType.R2,
					down = false
				});
			}
		}
	}

	/// <summary>
	/// Prefixes for the Input Manager names; every input looked up is one of these plus a suffix
	/// such as _A or _LeftHorizontal.
	/// </summary>
	private const string P1Name = "X360P1";

	private const string P2Name = "X360P2";

	private string _currentGamePadString;

	/// <summary>
	/// Last known pressed state of each trigger per pad, kept across frames so edges can be found.
	/// </summary>
	private bool _P1L2isDown;

	private bool _P1R2isDown;

	private bool _P2L2isDown;

	private bool _P2R2isDown;
}
