using UnityEngine;

namespace ValsaNex.TweenChains {
	// Trigger the tween when a gameEvent fires
	public class TweenTriggerGameEvent : MonoBehaviour {

		public GameEvent gameEvent;
		public Tween tween;

		void Awake(){
			// Subscribed in Awake and removed in OnDestroy, so a destroyed component is no longer
			// called by the event.
			gameEvent.onEventTrigger+=FireTween;
		}
		
		void OnDestroy(){
			gameEvent.onEventTrigger-=FireTween;
		}
		
		void FireTween(){
			tween.Run();
		}
	}
}
