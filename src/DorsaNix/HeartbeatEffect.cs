/*
 * Pulses the object's local scale up by GrowthFactor and back once per BeatDuration, easing each
 * half along BeatCurve. Start captures the rest pose through Initialize. The effect loops, or when
 * OneShot is set, restores the pose and halts after one beat.
 */
using UnityEngine;

namespace DorsaNix
{
	public class HeartbeatEffect : TransformEffect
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
			// The first half grows. With BeatDuration 1 and 0.25 s elapsed, the curve is sampled
			// at 0.5.
			if (this._timer < this.BeatDuration / 2f)
			{
				this._lerpProgress = this.BeatCurve.Evaluate(this._timer / (this.BeatDuration / 2f));
				this.SetScale(Vector3.Lerp(this._startSize, this._startSize * this.GrowthFactor, this._lerpProgress));
			}
			else if (this._timer > this.BeatDuration / 2f && this._timer < this.BeatDuration)
			{
				// The second half shrinks back; at 0.75 s into a one second beat, the curve is
				// again sampled at 0.5.
				this._lerpProgress = this.BeatCurve.Evaluate((this._timer - this.BeatDuration / 2f) / (this.BeatDuration / 2f));
				this.SetScale(Vector3.Lerp(this._startSize * this.GrowthFactor, this._startSize, this._lerpProgress));
			}
			else if (!this.OneShot)
			{
				this._timer = 0f;
			}
			else
			{
				this.ResetEffect();
			}
		}

		/// <summary>
		/// Constrained axes keep their start size, so with constrainY set, the object grows only in
		/// x and z.
		/// </summary>
		private void SetScale(Vector3 newScale)
		{
			this._nextScale = newScale;
			if (this.constrainX)
			{
				this._nextScale.x = this._startSize.x;
			}
			if (this.constrainY)
			{
				this._nextScale.y = this._startSize.y;
			}
			if (this.constrainZ)
			{
				this._nextScale.z = this._startSize.z;
			}
			this._target.localScale = this._nextScale;
		}

		/// <summary>
		/// Restores the pose through the base, then rewinds and halts, so a later StartEffect
		/// begins a fresh beat.
		/// </summary>
		public override void ResetEffect()
		{
			base.ResetEffect();
			this._timer = 0f;
			this._doUpdates = false;
		}

		public float GrowthFactor;

		public float BeatDuration;

		public float BeatPause;

		public AnimationCurve BeatCurve;

		public bool constrainX;

		public bool constrainY;

		public bool constrainZ;

		private Vector3 _nextScale;

		private float _timer;

		private float _lerpProgress;
	}
}
