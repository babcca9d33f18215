/*
 * Gives transform effects a captured rest pose and an on/off switch. Initialize must run before
 * ResetEffect, since it sets _target. StartEffect and StopEffect only toggle _doUpdates, so
 * stopping pauses an effect without resetting it.
 */
using UnityEngine;

namespace DorsaNix
{
	public abstract class TransformEffect : Effect
	{
		public void Initialize()
		{
			this._target = base.transform;
			this._startPosition = this._target.position;
			// Rotation is stored as Euler angles and rebuilt with Quaternion.Euler on reset.
			this._startRotation = this._target.rotation.eulerAngles;
			this._startSize = this._target.localScale;
		}

		public override void StartEffect()
		{
			this._doUpdates = true;
		}

		public override void StopEffect()
		{
			this._doUpdates = false;
		}

		public override void ResetEffect()
		{
			this._target.position = this._startPosition;
			this._target.rotation = Quaternion.Euler(this._startRotation);
			this._target.localScale = this._startSize;
		}

		public bool IgnoreTimescale;

		protected Transform _target;

		protected Vector3 _startPosition;

		protected Vector3 _startRotation;

		protected Vector3 _startSize;

		protected bool _doUpdates;
	}
}
