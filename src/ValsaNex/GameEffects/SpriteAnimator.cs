using UnityEngine;
using System.Collections.Generic;

namespace ValsaNex.GameEffects {
	// A simple class to animate sprite-frames given some timings and settings
	public class SpriteAnimator : MonoBehaviour {

		public SpriteRenderer frameRenderer;// Must have Sprite Renderer component
		public List<Sprite> frames;
		protected int frameIndex;// current frame Sprite
		public bool animateOnStart;
		public bool startRandomFrame;
		public bool loop;
		/// <summary>
		/// Milliseconds per frame at playBackSpeed 1. At 100 ms with a 16 ms frame, the frame
		/// switches about every sixth or seventh update.
		/// </summary>
		public float frameInterval;// When is the next frame switch to be triggered? (milliseconds)
		protected float intervalLeft;
		protected bool animating;

		public event System.Action onStarted = delegate {};// The animation is triggered and is playing the animation frames
		public event System.Action onStopped = delegate {};// The animation has completed and has stopped playing
		public event System.Action<int> onFrame = delegate {};// Called when a new frame is chosen

		/// <summary>
		/// Scales how fast intervalLeft drains. Negative values play the frames backwards and 0
		/// freezes playback.
		/// </summary>
		public float playBackSpeed = 1.0f;

		// Are we animating right now?
		public bool isAnimating{ get { return animating; } }

		// Find the renderer if none is assigned.
		void Awake(){
			// GetComponentInChildren also checks this object itself before its children.
			if (frameRenderer==null)frameRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		}

		void Start(){
			if (animateOnStart && frames.Count>0){
				int startIndex = 0;
				if (startRandomFrame){
					startIndex = UnityEngine.Random.Range(0,frames.Count);
				}
				Animate (frames, startIndex);
			}
		}

		// Start playing with the same frames from the first frame
		public void Animate(){
			Animate(0);
		}

		// Start playing with the same frames
		public void Animate(int startIndex){
			Animate(null, startIndex);
		}

		// Start playing with the new given frames, and the given start index
		public void Animate(List<Sprite> playFrames, int startIndex = 0){
			// Playback needs frames from either source. If both are empty it falls through to
			// StopAnimation, which still fires onStopped.
			if ((playFrames!=null && playFrames.Count>0)
				|| (frames!=null && frames.Count>0)){

				if ( playFrames!=null && playFrames.Count>0 ){
					// If we're given a new frames set. overwrite the current frames collection.
					frames = playFrames;
				}

				// Start playing the frames now.
				animating = true;
				frameIndex = startIndex;
				// Sets the full interval, so the first frame switch happens one whole
				// frameInterval after starting.
				intervalLeft = frameInterval;
				frameRenderer.sprite = frames[frameIndex];// Update the UI image.
				onStarted();// Send an event that we started playing.
			}else {
				// If the given frame set is empty, and
				// the current frame collection is also empty. There's nothing to play, just stop playing.
				StopAnimation();
			}
		}

		public void StopAnimation(){
			// This animation has stopped to playing.
			animating = false;
			// Send an event message that we've ended.
			onStopped();
		}

		public void StopAnimation(int frame){
			if (frame>=0 && frame < frames.Count){
				frameIndex = frame;
			}
			frameRenderer.sprite = frames[frameIndex];// Update the UI image.
			StopAnimation();
		}

		void Update(){
			if (animating){
				// After a non-looping forward finish, frameIndex equals frames.Count, so this
				// check keeps Update idle.
				if (frameIndex < frames.Count){
					if ( frameInterval>0 && playBackSpeed !=0 ){
						intervalLeft -= Time.deltaTime*1000*playBackSpeed;// Tick
						// Loops rather than steps once, so a long frame or high speed can skip
						// several frames and fire onFrame for each, until a stop.
						while (intervalLeft<=0 && animating){
							intervalLeft+=frameInterval;
							frameIndex++;
							if (frameIndex >= frames.Count){
								// End of the animation frames
								if (!loop){
									StopAnimation();
								}else{
									frameIndex = 0;
									frameRenderer.sprite = frames[frameIndex];
								}
							}else{
								// There's a new frame to show
								frameRenderer.sprite = frames[frameIndex];
							}
							// fire an event to let observers know when a new frame shows.
							onFrame(frameIndex);
						}

						// Only reached with a negative playBackSpeed, where intervalLeft grows.
						// Each whole interval above frameInterval steps one frame back.
						while (intervalLeft>frameInterval && animating){
							intervalLeft-=frameInterval;
							frameIndex--;
							if (frameIndex < 0){
								// End of the animation frames
								if (!loop){
									StopAnimation();
								}else{
									// Looping backwards wraps to the last frame.
									frameIndex = frames.Count-1;
									frameRenderer.sprite = frames[frameIndex];
								}
							}else{
								// There's a new frame to show
								frameRenderer.sprite = frames[frameIndex];
							}
							// fire an event to let observers know when a new frame shows.
							onFrame(frameIndex);
						}
					}
				}
			}
		}
	}
}
