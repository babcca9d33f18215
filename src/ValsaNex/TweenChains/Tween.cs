using UnityEngine;

namespace ValsaNex.TweenChains {
	public class Tween : MonoBehaviour {

		public bool isRunning { get; private set; }

		event System.Action completeCallback = delegate{};

		// Run the tween without a callback.
		public void Run(){
			Run(null);
		}

		public void Run(System.Action Callback){

			// Chain up the callback with other callbacks
			completeCallback+=Callback;

			// Running an already running tween does not restart it. It only adds the callback to
			// the pending chain.
			if (!isRunning){
				isRunning = true;
				TweenStarted();
			}
		}


		protected virtual void TweenStarted(){
			// Override it to initiate the tween
		}

		public void Complete(){// Call this to let others know that the Tween is over
			if (isRunning){
				// Cleared before the callbacks fire, so they see the tween as finished. A repeated
				// Complete does nothing.
				isRunning = false;
				TweenCompleted();
				// Fire the completeCallback chain and erase it afterwards.
				completeCallback();
				completeCallback = delegate{};
			}
		}

		protected virtual void TweenCompleted(){
			// Override it to handle the finalizing the tween.
		}
	}
}
