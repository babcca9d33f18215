using UnityEngine;

namespace ValsaNex.TweenChains{
	// Trigger the targetTween when this gameobject is enabled.
	public class TweenOnEnable : MonoBehaviour {

		public Tween targetTween;

		void OnEnable(){
			// Looked up once and cached. The search includes this object itself.
			if (targetTween==null){
				targetTween = gameObject.GetComponentInChildren<Tween>();
			}
			if (targetTween!=null){
				// Runs on every enable, but does nothing new if the tween is still running.
				targetTween.Run();
			}
		}
	}
}
