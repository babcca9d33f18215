/*
 * Slides the camera sideways from its parent according to where the mouse sits on screen, only
 * while the game state is GAME. Update turns the mouse position into a target stored in
 * _targetPos, and FixedUpdate eases the camera toward it. The target is therefore recomputed every
 * frame, while the movement runs on the physics step.
 */
using System;
using UnityEngine;

public class CameraOffset : MonoBehaviour
{
	private void Awake()
	{
		this._update = false;
		this._offsetOrigin = base.transform.parent;
		this._mousePos = Vector2.zero;
		this._offsetPos = Vector3.zero;
		this._targetPos = Vector3.zero;
		this._mouseRelativePosition = Vector2.zero;
		this._heightPaddingPixels = 0f;
		this._widthPaddingPixels = 0f;
		this._totalHeight = 0f;
		this._totalWidth = 0f;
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

	private void Update()
	{
		if (!this._update)
		{
			return;
		}
		this.CalculateOffset();
	}

	private void FixedUpdate()
	{
		if (!this._update)
		{
			return;
		}
		this.UpdateOffset();
	}

	private void CalculateOffset()
	{
		// The margin is split between both sides. On a 1000 px wide screen with margin 0.3, 150 px
		// are padded on each side, leaving 700 px of active width.
		this._heightPaddingPixels = Screen.height * this.OffsetboxScreenmargin / 2f;
		this._widthPaddingPixels = Screen.width * this.OffsetboxScreenmargin / 2f;
		this._totalHeight = Screen.height - this._heightPaddingPixels * 2f;
		this._totalWidth = Screen.width - this._widthPaddingPixels * 2f;
		// This maps the active box to 0..1. A mouse at x 850 gives (850-150)/700 = 1, and points
		// inside the margin fall outside 0..1.
		this._mousePos.x = (Input.mousePosition.x - this._widthPaddingPixels) / this._totalWidth;
		this._mousePos.y = (Input.mousePosition.y - this._heightPaddingPixels) / this._totalHeight;
		// Recentring to -1..1 and clamping means anywhere in the margin gives full offset, and the
		// screen centre gives none.
		this._mouseRelativePosition.x = this.Clamp1((this._mousePos.x - 0.5f) * 2f);
		this._mouseRelativePosition.y = this.Clamp1((this._mousePos.y - 0.5f) * 2f);
		this._offsetPos.x = this.OffsetAmount * this._mouseRelativePosition.x;
		// Vertical mouse movement drives world z, so the offset stays in the horizontal plane; the
		// offset's y is never set and stays zero.
		this._offsetPos.z = this.OffsetAmount * this._mouseRelativePosition.y;
		this._targetPos = this._offsetOrigin.position + this._offsetPos;
	}

	private void UpdateOffset()
	{
		// Each step moves deltaTime times Smoothing of the gap; with Smoothing 4 and a 0.02 s
		// step, 8% closes per step.
		base.transform.position = Vector3.Lerp(base.transform.position, this._targetPos, Time.deltaTime * this.Smoothing);
	}

	private float Clamp1(float value)
	{
		if (value >= 1f)
		{
			return 1f;
		}
		if (value <= -1f)
		{
			return -1f;
		}
		return value;
	}

	private bool _update;

	private Transform _offsetOrigin;

	private Vector3 _offsetPos;

	private Vector3 _targetPos;

	private Vector2 _mousePos;

	private Vector2 _mouseRelativePosition;

	private float _heightPaddingPixels;

	private float _widthPaddingPixels;

	private float _totalHeight;

	private float _totalWidth;

	[Range(0f, 1f)]
	public float OffsetboxScreenmargin = 0.3f;

	[Range(0f, 5f)]
	public float OffsetAmount = 3f;

	[Range(0.1f, 5f)]
	public float Smoothing = 4f;
}
