/*
 * Turns this object on each physics step to face the mouse cursor, projected into the world at the
 * object's own height, but only while the game state is GAME. The state is followed through
 * GameStateManager's StateChanged event from Start, and GetCurrentMouseWorldPos returns the last
 * projected point.
 */
using UnityEngine;

public class LookatMouse : MonoBehaviour
{
    private bool _update;
    private Vector3 _mouseScreenPosition;
    private Vector3 _mouseWorldPosition;

    private void Awake()
    {
        _mouseScreenPosition = Vector3.zero;
        _mouseWorldPosition = Vector3.zero;
    }

    private void Start()
    {
        Singleton<GameStateManager>.Instance.StateChanged += GameStateChanged;
    }

    void GameStateChanged(Gamestate newState)
    {
        if (newState == Gamestate.GAME)
        {
            _update = true;
        }
        else
        {
            _update = false;
        }
    }

    void FixedUpdate()
    {
        if (!_update)
        {
            return;
        }

        _mouseScreenPosition = Input.mousePosition;
        _mouseScreenPosition.z = Camera.main.transform.position.y;
        _mouseWorldPosition = Camera.main.ScreenToWorldPoint(_mouseScreenPosition);
        // Flattening y to this object's height makes LookAt turn it only about the vertical axis.
        _mouseWorldPosition.y = transform.position.y;

        transform.LookAt( _mouseWorldPosition );
    }

    public Vector3 GetCurrentMouseWorldPos()
    {
        return _mouseWorldPosition;
    }
}
