/*
 * Bobs the object's world height between its start height and that height times HoverMagnitude
 * over each HoverDuration, easing each half along HoverCurve. Start captures the rest pose and
 * plays it when PlayOnEnable is set.
 */
using UnityEngine;

namespace DorsaNix
{
	public class HoverEffect : TransformEffect
	{
		private void Start()
		{
			this.Initialize();
			if (this.PlayOnEnable)
			{
				this.StartEffect();
			}
		}

		private void Update()
		{
			if (!this._doUpdates)
			{
				return;
			}
			this._timer += ((!this.IgnoreTimescale) ? Time.deltaTime : Time.unscaledDeltaTime);
			if (this._timer < this.HoverDuration / 2f)
			{
				this._lerpProgress = this.HoverCurve.Evaluate(this._timer / (this.HoverDuration / 2f));
				// The peak is a multiple of the start height: a start y of 2 with magnitude 1.5
				// rises to 3.
				this.SetPosition(Mathf.Lerp(this._startPosition.y, this._startPosition.y * this.HoverMagnitude, this._lerpProgress));
			}
			else if (this._timer > this.HoverDuration / 2f && this._timer < this.HoverDuration)
			{
				this._lerpProgress = this.HoverCurve.Evaluate((this._timer - this.HoverDuration / 2f) / (this.HoverDuration / 2f));
				this.SetPosition(Mathf.Lerp(this._startPosition.y * this.HoverMagnitude, this._startPosition.y, this._lerpProgress));
			}
			else if (!this.OneShot)
			{
				// Looping restarts the cycle. With OneShot set, no branch runs after the cycle, so
				// the object stays where the last frame left it.
				this._timer = 0f;
			}
		}

		private void SetPosition(float newY)
		{
			// Only y changes; x and z are reread from the current position, so movement from
			// elsewhere is kept.
			this._nextPosition = this._target.position;
			this._nextPosition.y = newY;
			this._target.position = this._nextPosition;
		}

		/// <summary>
		/// Puts the pose back, rewinds the cycle and halts updates until StartEffect is called
		/// again.
		/// </summary>
		public override void ResetEffect()
		{
			base.ResetEffect();
			this._timer = 0f;
			this._doUpdates = false;
		}

		public float HoverMagnitude;

		public float HoverDuration;

		public float HoverPause;

		public AnimationCurve HoverCurve;

		private Vector3 _nextPosition;

		private float _timer;

		private float _lerpProgress;
	}
}
