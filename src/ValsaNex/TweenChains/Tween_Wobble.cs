/*
 * Resets its SinusValue at wobbleStrength and completes at once. Update then applies the wobble as
 * scale every frame, running or not.
 */
using UnityEngine;

namespace ValsaNex.TweenChains {
	public class Tween_Wobble : Tween {

		public SinusValue wobble;
		public float wobbleStrength;

		MultiScale targetScale;
		MultiScaleSize scale;

		protected override void TweenStarted(){
			wobble.strength.value = wobbleStrength;
			wobble.Reset();
			Init();
			// Completing straight away lets a sequential chain start its next tween while the
			// wobble plays on.
			Complete();
		}

		protected void Init(){
			if (targetScale==null){
				targetScale = gameObject.GetComponentInChildren<MultiScale>();
			}
			if (scale==null && targetScale!=null){
				scale = targetScale.AddNewScaleSize(1.0f);
			}
		}

		void Update(){
			wobble.Update(Time.deltaTime);

			// The wobble is an offset around 1, so a wobble value of -0.1 gives scale 0.9.
			float value = 1.0f + wobble.value;
			if (scale!=null){
				scale.size = value;
			}else if (transform.localScale.x != value){
				transform.localScale = Vector3.one*value;
			}
		}
	}
}
