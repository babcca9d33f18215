/*
 * Keeps the object at the offset from Player that it had at Start, moving on the physics step
 * either directly or eased.
 */
using UnityEngine;

public class PlayerFollow : MonoBehaviour
{
	private void Awake()
	{
		this._positionOffSet = Vector3.zero;
		this._targetPos = Vector3.zero;
	}

	private void Start()
	{
		if (this.Player != null)
		{
			// The offset is taken once, so the initial scene placement defines the follow
			// distance.
			this._positionOffSet = this.Player.position - base.transform.position;
		}
	}

	private void FixedUpdate()
	{
		if (this.Player == null)
		{
			return;
		}
		this._targetPos = this.Player.position - this._positionOffSet;
		if (this.Smooth)
		{
			// Smooth mode closes deltaTime times Smoothing of the gap per step.
			base.transform.position = Vector3.Lerp(base.transform.position, this._targetPos, Time.deltaTime * this.Smoothing);
		}
		else
		{
			base.transform.position = this._targetPos;
		}
	}

	private Vector3 _positionOffSet;

	private Vector3 _targetPos;

	public Transform Player;

	public bool Smooth;

	public float Smoothing;
}
