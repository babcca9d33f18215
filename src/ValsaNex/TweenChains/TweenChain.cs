using UnityEngine;
using System.Collections.Generic;

namespace ValsaNex.TweenChains {
	public class TweenChain : Tween {

		public List<Tween> tweens;
		public TweenChainType chainType = TweenChainType.sequential; // The way the tweens inside this tweenChain is going to behave.

		protected int step;

		protected override void TweenStarted(){
			step=0;
			if (chainType == TweenChainType.parallel){
				for (int i = 0; i < tweens.Count; i++) {
					// In parallel mode every child reports here. With 3 tweens, step goes 1, 2, 3
					// and the chain completes on the third report.
					tweens[i].Run(ChainTweenDone);// Listen to subsequent for all to finish
				}
			}else{
				if (tweens.Count>0){
					tweens[0].Run(ChainTweenDone);// Listen to subsequent for all to finish
				}
			}
		}

		void ChainTweenDone(){
			step++;
			if (step < tweens.Count && chainType == TweenChainType.sequential){
				// Switch to next chain
				tweens[step].Run(ChainTweenDone);// Listen to subsequent for all to finish
			}
			if (step >= tweens.Count){
				// Done, we have nothing upcoming
				Complete();
			}
		}

		protected override void TweenCompleted(){
			// make sure all tweens are Completed.
			for (int i = 0; i < tweens.Count; i++) {
				// Children that already finished ignore this because Complete checks isRunning.
				tweens[i].Complete();
			}
		}
	}
}
