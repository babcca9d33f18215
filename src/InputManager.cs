/*
 * Polls Unity's legacy Input API every frame and turns keyboard, mouse, touch and axis activity
 * into InputReceived events, each an action plus PRESSED or RELEASED. Update walks SupportedInput
 * in order and runs one polling routine for each matching entry, so the listed input types decide
 * which devices are read, and a type listed twice is polled twice and raises its events twice. The
 * routines share only the axis latches and the scroll value, and none of them consumes input.
 * Overlapping bindings across types can therefore raise the same action more than once in a frame.
 * The PS4 routine only logs and raises no events.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
	/// <summary>
	/// Data is passed only by scroll events, which carry a value, and tap presses, which carry a
	/// screen position; every other event passes null.
	/// </summary>
	public delegate void InputEventHandler(InputAction action, InputState state, InputData? data = null);

	public event InputEventHandler InputReceived;
	
	//fill in
	public InputType[] SupportedInput;
	/// <summary>
	/// Read once in Start and only logged in this class.
	/// </summary>
	private RuntimePlatform _currentPlatform;

	/// <summary>
	/// Latches that turn a held axis into a single press: each is set while its axis is away from
	/// zero and cleared only when the axis reads exactly zero.
	/// </summary>
	private bool _horizontalAxisDown;
	private bool _verticalAxisDown;
	/// <summary>
	/// Last scroll wheel reading, overwritten on each desktop poll.
	/// </summary>
	private float _mouseScrollDir;
	
	private string[] _gamepads;
	private int _gamepadsCount;

	private void Start()
	{
		_currentPlatform = Application.platform;
		Debug.Log("<i>running in " + _currentPlatform + "</i>");
	}

	private void Update()
	{
		// An empty array logs this error on every frame, not once, and no input is read.
		if (SupportedInput.Length == 0)
		{
			Debug.LogError("[<color=red>InputManager</color>] Inputmanager in scene but no supported input set in inspector!");
			
			return;
		}

		// Entries run in array order, so within a frame, events from earlier types reach listeners
		// first.
		for (int i = 0; i < SupportedInput.Length; i++)
		{
			if (SupportedInput[i] == InputType.DESKTOP)
			{
				UpdateDesktopInput();
			}

			if (SupportedInput[i] == InputType.MOBILE)
			{
				UpdateSimpleMobileInput();
			}

			if (SupportedInput[i] == InputType.DEFAULT)
			{
				UpdateDefaultInput();
			}

			if (SupportedInput[i] == InputType.PS4)
			{
				UpdatePS4Input();
			}
		}
		
	}

	/// <summary>
	/// Counts connected gamepads. Unity reports a name for every joystick slot it has seen and an
	/// empty name for a slot with no device, so only non-empty names count. Example: names {"A",
	/// "", "B"} give a count of 2.
	/// </summary>
	private void CheckGamePadCount()
	{
		_gamepadsCount = 0;
		_gamepads = Input.GetJoystickNames();
		for (int i = 0; i < _gamepads.Length; i++)
		{
			if (_gamepads[i].Length > 0)
			{
				_gamepadsCount++;
			}
		}
		
	}
	
	/// <summary>
	/// Reads the buttons and axes named in the project's input settings, and each name must exist
	/// there, since Unity reports an error for an unknown name. All presses are checked before any
	/// release, so a button that goes down and up in the same frame raises PRESSED and then
	/// RELEASED.
	/// </summary>
	private void UpdateDefaultInput()
    {
	    
	   //Submit used for confirm
	    if (Input.GetButtonDown("Submit")) 
	    {
		    Debug.Log("Submit pressed");
			    InputReceived?.Invoke(InputAction.CONFIRM, InputState.PRESSED);
	    }
	    
	    //default defined in Input manager
	    //default "Fire1" is left click
	    if (Input.GetButtonDown("Fire1"))
	    {
		    Debug.Log("Default Fire 1 pressed");
			    InputReceived?.Invoke(InputAction.FIRE1, InputState.PRESSED);
	    }
	    
	    //default "Fire2" is right click
	    if (Input.GetButtonDown("Fire2"))
	    {
		    Debug.Log("Default Fire 2 pressed");
			    InputReceived?.Invoke(InputAction.FIRE2, InputState.PRESSED);
	    }
	    
	    //default "Fire3" is middle click
	    if (Input.GetButtonDown("Fire3"))
	    {
		    Debug.Log("Default Fire 3 pressed");
			    InputReceived?.Invoke(InputAction.FIRE3, InputState.PRESSED);
	    }
	    
	    //default "Jump" is spacebar
	    if (Input.GetButtonDown("Jump"))
	    {
		    Debug.Log("Default Jump pressed");
			    InputReceived?.Invoke(InputAction.JUMP, InputState.PRESSED);
	    }
	    
	    //default "Cancel"
	    if (Input.GetButtonDown("Cancel"))
	    {
		    Debug.Log("Default Cancel pressed");
			    InputReceived?.Invoke(InputAction.CANCEL, InputState.PRESSED);
	    }

	    //default "Horizontal"
	    if (Input.GetAxis("Horizontal") != 0)
	    {
		    if (!_horizontalAxisDown)
		    {
				//left
			    if (Input.GetAxis("Horizontal") < 0)
			    {
				    Debug.Log("Default Left pressed");
				    InputReceived?.Invoke(InputAction.LEFT, InputState.PRESSED);
			    }
			    //right
			    else if (Input.GetAxis("Horizontal") > 0)
			    {
				    Debug.Log("Default Right pressed");
				    InputReceived?.Invoke(InputAction.RIGHT, InputState.PRESSED);
			    }
		    }

		    _horizontalAxisDown = true;
	    }
	    else if (Input.GetAxis("Horizontal") == 0)
	    {
		    _horizontalAxisDown = false;
	    }
	    
	    //default "Vertical"
	    if (Input.GetAxis("Vertical") != 0)
	    {
		    if (!_verticalAxisDown)
		    {
			    //down
		    	var dir = Input.GetAxis("Vertical");
			    Debug.Log(dir);
			    if (dir < 0)
			    {
				    Debug.Log("Default Down pressed");
				    InputReceived?.Invoke(InputAction.DOWN, InputState.PRESSED);
			    }
			    //up
			    else if (dir > 0)
			    {
				    Debug.Log("Default Up pressed");
				    InputReceived?.Invoke(InputAction.UP, InputState.PRESSED);
			    }
		    }

		    _verticalAxisDown = true;
	    }
	    else if (Input.GetAxis("Vertical") == 0)
	    {
		    _verticalAxisDown = false;
	    }
	    
	    //default wrapper release
	    
	    //Submit used for confirm
	    if (Input.GetButtonUp("Submit")) 
	    {
		    Debug.Log("Submit release");
			    InputReceived?.Invoke(InputAction.CONFIRM, InputState.RELEASED);
	    }
	    
	    //default defined in Input manager
	    //default "Fire1" is left click
	    if (Input.GetButtonUp("Fire1"))
	    {
		    Debug.Log("Default Fire 1 release");
			    InputReceived?.Invoke(InputAction.FIRE1, InputState.RELEASED);
	    }
	    
	    //default "Fire2" is right click
	    if (Input.GetButtonUp("Fire2"))
	    {
		    Debug.Log("Default Fire 2 release");
				InputReceived?.Invoke(InputAction.FIRE2, InputState.RELEASED);
	    }
	    
	    //default "Fire3" is middle click
	    if (Input.GetButtonUp("Fire3"))
	    {
		    Debug.Log("Default Fire 3 release");
				InputReceived?.Invoke(InputAction.FIRE3, InputState.RELEASED);
	    }
	    
	    //default "Jump" is spacebar
	    if (Input.GetButtonUp("Jump"))
	    {
		    Debug.Log("Default Jump release");
				InputReceived?.Invoke(InputAction.JUMP, InputState.RELEASED);
	    }
	    
	    //default "Cancel"
	    if (Input.GetButtonUp("Cancel"))
	    {
		    Debug.Log("Default Cancel release");
				InputReceived?.Invoke(InputAction.CANCEL, InputState.RELEASED);
	    }
    }

    /// <summary>
    /// Reads fixed keys and mouse buttons directly, independent of the input settings. WASD and the
    /// arrow keys both map to directions, Return to CONFIRM, Space to JUMP and Escape to CANCEL.
    /// Pressing W and Up together raises two UP presses and, later, two releases.
    /// </summary>
    private void UpdateDesktopInput()
    {

	    // Scroll is sampled every frame, and an event is raised on any frame with a non-zero
	    // reading. A wheel movement that spans several frames therefore raises several events.
	    _mouseScrollDir = Input.GetAxis("Mouse ScrollWheel");
	    if (_mouseScrollDir != 0)
	    {
		    //scrolled up
		    if (_mouseScrollDir > 0)
		    {
			    Debug.Log("Scrolled forward");
			    InputReceived?.Invoke(InputAction.SCROLLFORWARD, InputState.PRESSED, new InputData {value = -_mouseScrollDir});
			    
		    }
		    //scrolled down
		    else
		    {
			    Debug.Log("Scrolled backward");
			    InputReceived?.Invoke(InputAction.SCROLLBACKWARD, InputState.PRESSED, new InputData {value = _mouseScrollDir});

		    }
	    }
	    
		//left mouse press
		if (Input.GetMouseButtonDown(0))
		{
			InputReceived?.Invoke(InputAction.FIRE1, InputState.PRESSED);
			
		}
			
		//right mouse press;
		if (Input.GetMouseButtonDown(1))
		{
			Debug.Log("mousepress right");
			InputReceived?.Invoke(InputAction.FIRE2, InputState.PRESSED);
		}
			
		//middle mouse press;
		if (Input.GetMouseButtonDown(2))
		{
			Debug.Log("mousepress scroll");
			InputReceived?.Invoke(InputAction.FIRE3, InputState.PRESSED);
		}

		
		if (Input.GetKeyDown(KeyCode.W))
		{
			Debug.Log("keypress W");
			InputReceived?.Invoke(InputAction.UP, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.A))
		{
			Debug.Log("keypress A");
			InputReceived?.Invoke(InputAction.LEFT, InputState.PRESSED); 
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("keypress S");
			InputReceived?.Invoke(InputAction.DOWN, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			Debug.Log("keypress D");
			InputReceived?.Invoke(InputAction.RIGHT, InputState.PRESSED);
		}
		
		//alternatives
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			Debug.Log("keypress up");
			InputReceived?.Invoke(InputAction.UP, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			Debug.Log("keypress left");
			InputReceived?.Invoke(InputAction.LEFT, InputState.PRESSED); 
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			Debug.Log("keypress down");
			InputReceived?.Invoke(InputAction.DOWN, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			Debug.Log("keypress right");
			InputReceived?.Invoke(InputAction.RIGHT, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			Debug.Log("keypress enter(return)");
			InputReceived?.Invoke(InputAction.CONFIRM, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log("keypress space");
			InputReceived?.Invoke(InputAction.JUMP, InputState.PRESSED);
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("keypress escape");
			InputReceived?.Invoke(InputAction.CANCEL, InputState.PRESSED);
		}
			
		
		
			
		
		//input releases
		//left mouse release
		if (Input.GetMouseButtonUp(0))
		{
			InputReceived?.Invoke(InputAction.FIRE1, InputState.RELEASED);
			
		}
			
		//right mouse release;
		if (Input.GetMouseButtonUp(1))
		{
			Debug.Log("mouserelease right");
			InputReceived?.Invoke(InputAction.FIRE2, InputState.RELEASED);
		}
			
		//middle mouse release;
		if (Input.GetMouseButtonUp(2))
		{
			Debug.Log("mouserelease scroll");
			InputReceived?.Invoke(InputAction.FIRE3, InputState.RELEASED);
		}
		
		if (Input.GetKeyUp(KeyCode.W))
		{
			Debug.Log("keyrelease W");
			InputReceived?.Invoke(InputAction.UP, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.A))
		{
			Debug.Log("keyrelease A");
			InputReceived?.Invoke(InputAction.LEFT, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.S))
		{
			Debug.Log("keyrelease S");
			InputReceived?.Invoke(InputAction.DOWN, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.D))
		{
			Debug.Log("keyrelease D");
			InputReceived?.Invoke(InputAction.RIGHT, InputState.RELEASED);
		}
		
		//alternatives
		if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			Debug.Log("keyrelease up");
			InputReceived?.Invoke(InputAction.UP, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			Debug.Log("keyrelease left");
			InputReceived?.Invoke(InputAction.LEFT, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			Debug.Log("keyrelease down");
			InputReceived?.Invoke(InputAction.DOWN, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			Debug.Log("keyrelease right");
			InputReceived?.Invoke(InputAction.RIGHT, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.Return))
		{
			Debug.Log("keyrelease enter(return)");
			InputReceived?.Invoke(InputAction.CONFIRM, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.Space))
		{
			Debug.Log("keyrelease space");
			InputReceived?.Invoke(InputAction.JUMP, InputState.RELEASED);
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Debug.Log("keyrelease escape");
			InputReceived?.Invoke(InputAction.CANCEL, InputState.RELEASED);
		}
    }

	/// <summary>
	/// Only player one's controller is read.
	/// </summary>
	private void UpdatePS4Input()
    {
	    UpdatePS4_P1();
	}

    /// <summary>
    /// Every check here only writes to the log, and no InputReceived event is raised for the
    /// controller. These names must also exist in the project's input settings.
    /// </summary>
    private void UpdatePS4_P1()
    {
		
	    //check buttons
	    if (Input.GetButtonDown("PS4_P1_X"))
	    {
		    Debug.Log("PS4_P1_X");
	    }
	    if (Input.GetButtonDown("PS4_P1_O"))
	    {
		    Debug.Log("PS4_P1_O");
	    }
	    if (Input.GetButtonDown("PS4_P1_^"))
	    {
		    Debug.Log("PS4_P1_^");
	    }
	    if (Input.GetButtonDown("PS4_P1_[]"))
	    {
		    Debug.Log("PS4_P1_[]");
	    }
	    if (Input.GetButtonDown("PS4_P1_L3"))
	    {
		    Debug.Log("PS4_P1_L3");
	    }
	    if (Input.GetButtonDown("PS4_P1_R3"))
	    {
		    Debug.Log("PS4_P1_R3");
	    }
	    if (Input.GetButtonDown("PS4_Options"))
	    {
		    Debug.Log("PS4_Options");
	    }
	    if (Input.GetButtonDown("PS4_Share"))
	    {
		    Debug.Log("PS4_Share");
	    }
	    if (Input.GetButtonDown("PS4_Touch"))
	    {
		    Debug.Log("PS4_Touch");
	    }
	    if (Input.GetButtonDown("PS4_PSN"))
	    {
		    Debug.Log("PS4_PSN");
	    }
	    if (Input.GetButtonDown("PS4_P1_L1"))
	    {
		    Debug.Log("PS4_P1_L1");
	    }

	    // Triggers are read as axes and logged only above 0.1, which ignores small readings near
	    // rest. They log on every frame while held, not once per press.
	    if (Input.GetAxis("PS4_P1_L2") > 0.1)
	    {
		    Debug.Log("PS4_P1_L2: " + Input.GetAxis("PS4_P1_L2"));
	    }

	    if (Input.GetButtonDown("PS4_P1_R1"))
	    {
		    Debug.Log("PS4_P1_R1");
	    }
	    if (Input.GetAxis("PS4_P1_R2") > 0.1)
	    {
		    Debug.Log("PS4_P1_R2: " + Input.GetAxis("PS4_P1_R2"));
	    }

	    // Each stick logs a vector of both readings on every frame that either of its axes is off
	    // zero.
	    if (Input.GetAxis("PS4_P1_LeftAnalogHorizontal") != 0 || Input.GetAxis("PS4_P1_LeftAnalogVertical") != 0)
	    {
		    float x = Input.GetAxis("PS4_P1_LeftAnalogHorizontal");
		    float y = Input.GetAxis("PS4_P1_LeftAnalogVertical");
		    Vector2 analogVector = new Vector2(x, y);
		    Debug.Log("left stick: " + analogVector);
	    }

	    if (Input.GetAxis("PS4_P1_RightAnalogHorizontal") != 0 ||
	        Input.GetAxis("PS4_P1_RightAnalogVertical") != 0)
	    {
		    float x = Input.GetAxis("PS4_P1_RightAnalogHorizontal");
		    float y = Input.GetAxis("PS4_P1_RightAnalogVertical");
		    Vector2 analogVector = new Vector2(x, y);
		    Debug.Log("right stick: " + analogVector);
	    }

	    // D-pad directions log on every frame the axis is held, unlike the latched default axes.
	    if (Input.GetAxis("PS4_P1_DPadHorizontal") != 0)
	    {
		    //dpad right
		    if (Input.GetAxis("PS4_P1_DPadHorizontal") > 0)
		    {
			    Debug.Log("Dpad RIGHT");
		    }
		    //dpad left
		    else if (Input.GetAxis("PS4_P1_DPadHorizontal") < 0)
		    {
			    Debug.Log("Dpad LEFT");
		    }
	    }

	    if (Input.GetAxis("PS4_P1_DPadVertical") != 0)
	    {
		    //dpad up
		    if (Input.GetAxis("PS4_P1_DPadVertical") > 0)
		    {
			    Debug.Log("Dpad UP");
		    }
		    //dpad down
		    else if (Input.GetAxis("PS4_P1_DPadVertical") < 0)
		    {
			    Debug.Log("Dpad DOWN");
		    }
	    }
	}

    /// <summary>
    /// Only the first touch is read, and other fingers are ignored.
    /// </summary>
    private void UpdateSimpleMobileInput()
    {
        if(Input.touchCount <= 0) { return; }

        var touch = Input.GetTouch(0);

        //on tap
        if(touch.phase == TouchPhase.Began)
        {
            InputReceived?.Invoke(InputAction.TAP, InputState.PRESSED, new InputData { screenPos = touch.position });
        }
		//on touch release
		else if(touch.phase == TouchPhase.Ended)
        {
            InputReceived?.Invoke(InputAction.TAP, InputState.RELEASED);
        }
    }
}
