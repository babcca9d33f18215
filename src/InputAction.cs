/// <summary>
/// UNKNOWN must stay first so default(InputAction) means invalid, and inserting members shifts
/// every later numeric value.
/// </summary>
public enum InputAction
{
    //invalid key
    UNKNOWN,

    //desktop,mobile
    SCROLLFORWARD,
    SCROLLBACKWARD,
    CONFIRM,
    CANCEL,
    //controller
    FIRE1, //controler A / left mouse button 
    FIRE2, //controler X
    FIRE3, //controler B
    JUMP,  //controler Y /keybord space key

    UP,
    DOWN,
    LEFT,
    RIGHT,
	HOME,
	OPTIONS,

    //controller
    D_UP,          //dpad U
    D_DOWN,        //dpad D
    D_LEFT,        //dpad L
    D_RIGHT,       //dpad R
    BUMPER_LEFT,   //LB
    BUMPER_RIGHT,  //RB
    TRIGGER_LEFT,  //LT
    TRIGGER_RIGHT, //RT

    TAP,
    SWIPE_LEFT,
    SWIPE_RIGHT,
    SWIPE_UP,
    SWIPE_DOWN,
    TILT_LEFT,
    TILT_RIGHT
};
