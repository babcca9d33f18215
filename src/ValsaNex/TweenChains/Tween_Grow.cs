/*
 * Sets grow's flag and completes at once, while Update keeps driving the scale every frame from
 * grow's value.
 */
using UnityEngine;

namespace ValsaNex.TweenChains {
	public class Tween_Grow : Tween {

		public OverGrowValue grow;

		MultiScale targetScale;
		MultiScaleSize scale;

		protected override void TweenStarted(){
			grow.grow = true;
			Init();
			// Complete runs in the same call, so a chain moves on without waiting for the growth.
			Complete();
		}

		protected void Init(){
			if (targetScale==null){
				targetScale = gameObject.GetComponentInChildren<MultiScale>();
			}
			// Adds at most one size entry per component, starting at 1.
			if (scale==null && targetScale!=null){
				scale = targetScale.AddNewScaleSize(1.0f);
			}
		}

		void Update(){
			grow.Update(Time.deltaTime);

			float value = grow.value;
			if (scale!=null){
				scale.size = value;
			}else if (transform.localScale.x != value){
				// Without a MultiScale, the transform gets a uniform scale, and it is only
				// rewritten when the value changed.
				transform.localScale = Vector3.one*value;
			}
		}
	}
}
