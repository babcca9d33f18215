/*
 * Pushes the camera away from a target point, then eases it back to its parent's position while
 * the game state is GAME. AddForce moves the camera at once to an offset from the parent and arms
 * a two second timer. FixedUpdate counts that timer down. UpdateForce writes an eased position
 * into _newPosition and raises _positionIsDirty, and UpdatePosition then applies it and clears the
 * flag. When the timer runs out, the camera snaps onto the parent.
 */
using UnityEngine;

public class CameraForce : MonoBehaviour
{
	private void Awake()
	{
		this._update = false;
		this._newPosition = Vector3.zero;
		this._positionIsDirty = false;
		// The parent transform is the rest point that every force offset is measured from and
		// returned to.
		this._forceOrigin = base.transform.parent;
		this._currentForceResetSpeed = 0f;
		this._forceTimer = 0f;
		this._forceDuration = 2f;
		this._forceVector = Vector3.zero;
		this._forceOffset = Vector3.zero;
		this._shakeTimer = 0f;
	}

	private void Start()
	{
		Singleton<GameStateManager>.Instance.StateChanged += this.GameStateChanged;
	}

	private void GameStateChanged(Gamestate newState)
	{
		if (newState == Gamestate.GAME)
		{
			this._update = true;
		}
		else
		{
			this._update = false;
		}
	}

	private void FixedUpdate()
	{
		if (!this._update)
		{
			return;
		}
		if (this._forceTimer > 0f)
		{
			this.UpdateForce();
		}
		if (this._shakeTimer > 0f)
		{
			this.UpdateShake();
		}
		if (this._positionIsDirty)
		{
			this.UpdatePosition();
		}
	}

	private void UpdateForce()
	{
		this._forceTimer -= Time.deltaTime;
		if (this._forceTimer < 0f)
		{
			this._newPosition = this._forceOrigin.position;
			this._positionIsDirty = true;
			return;
		}
		if (this._forceOrigin != null)
		{
			// Each step covers a fraction of the remaining gap, deltaTime times the reset speed,
			// so the camera slows as it nears the parent. With a reset speed of 4 and a 0.02 s
			// step, 8% of the gap closes per step.
			this._newPosition = Vector3.Lerp(base.transform.position, this._forceOrigin.position, Time.deltaTime * this._currentForceResetSpeed);
			this._positionIsDirty = true;
		}
	}

	private void UpdateShake()
	{
		this._shakeTimer -= Time.deltaTime;
	}

	private void UpdatePosition()
	{
		base.transform.position = this._newPosition;
		this._positionIsDirty = false;
	}

	public void AddForce(Vector3 target, float factor = 1f)
	{
		Debug.Log("AddForce(" + target + ", " + factor + ")");
		// The camera is placed factor units from the parent, on the side away from the target.
		// With the parent at (0,0,0), the target at (3,0,4) and factor 2, the unit direction is
		// (0.6,0,0.8), so the camera lands at (-1.2,0,-1.6).
		this._forceVector = target - this._forceOrigin.position;
		this._forceOffset = this._forceOrigin.position + -this._forceVector.normalized * factor;
		base.transform.position = this._forceOffset;
		// Factors below 1 speed up the return in inverse proportion. ForceResetSpeed 4 with factor
		// 0.5 gives 8, while a factor of 1 or more keeps 4.
		this._currentForceResetSpeed = ((factor < 1f) ? (this.ForceResetSpeed / factor) : this.ForceResetSpeed);
		this._forceTimer = this._forceDuration;
	}

	public void Shake()
	{
		Debug.Log("Shake()");
	}

	private bool _update;

	private Transform _forceOrigin;

	private Vector3 _newPosition;

	private bool _positionIsDirty;

	public float ForceResetSpeed;

	private float _currentForceResetSpeed;

	private float _forceTimer;

	private float _forceDuration;

	private Vector3 _forceVector;

	private Vector3 _forceOffset;

	public bool RestrictX;

	public bool RestrictY;

	public bool RestrictZ;

	private float _shakeTimer;
}
