using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex {

/// <summary>
/// Countdown that calls its complete callback once the timer reaches zero, and restarts from time
/// when looping.
/// </summary>
[System.Serializable]
public class TimerValue{
	public float time=2; //The time after which the complete callback is invoked.
	public float speed=1; //The speed at which the timer counts down.
	bool loop; //Does the timer repeat?
	protected System.Action onCompleteCallback = ()=>{ return; };
	public float timer{ get; set; }

	/// <summary>
	/// Runs from 1 down to 0 while counting; time of 0 divides by zero.
	/// </summary>
	public float percent{
		get{ return timer/time; }
	}

	/// <summary>
	/// A stopped or finished non-looping timer sits at exactly 0, so this doubles as the "done"
	/// test.
	/// </summary>
	public bool isRunning{
		get{
			if(timer>0)
			return 		true;
			return false;
		}
	}

	public TimerValue () { }

	public void Run(System.Action completeCallback=null, bool loop=false){
		Run (time, completeCallback, loop);
	}

	/// <summary>
	/// A null callback keeps the previous one, so rerunning without a callback reuses it.
	/// </summary>
	public void Run(float useTime, System.Action completeCallback=null, bool loop=false){
		time = useTime;
		timer = time;
		this.loop = loop;
		if (completeCallback != null) {
			this.onCompleteCallback = completeCallback;
		}
	}

	public void Stop(){
		timer = 0;
	}

	public void Update(float deltaTime){
		if (isRunning) {
			timer -= deltaTime * speed;
			// Clamped to 0 before the callback, so any overshoot is dropped and a loop restarts at
			// exactly time, e.g. time 2 overshot by 0.3 restarts at 2, not 1.7.
			if (timer <= 0) {
				timer = 0;
				onCompleteCallback ();
				if (loop)
					timer += time;
			}
		}
	}

	/// <summary>
	/// Copies settings only; the callback is kept and the timer is left stopped.
	/// </summary>
	public void Copy(TimerValue target){
		time = target.time;
		speed = target.speed;
		loop = target.loop;
		Stop ();
	}
}

public class WeightedOption : IWeightedOption {
	public virtual bool IsAnOption(object caller){
		return weight > 0;
	}

	public float weight;

	public virtual float GetWeight() {
		return weight;
	}
}

public static class WeightedOptionExtensionMethods {
	/// <summary>
	/// Rolls in [0, total] and walks the running sum, e.g. weights 1 and 3 give the second option a
	/// 3 in 4 chance; a roll of total takes the last option. Returns default(T) when nothing
	/// qualifies.
	/// </summary>
	public static T GetOption<T>(this List<T> options, object caller = null) where T : IWeightedOption {
		float totalWeight = 0f;
		for (int i = 0; i < options.Count; i++) {
			if (options[i].IsAnOption (caller)) {
				totalWeight += options[i].GetWeight ();
			}
		}

		float roll = Random.Range(0f, totalWeight);
		float buildUp = 0f;

		for(int i = 0; i < options.Count; i++) {
			if (options[i].IsAnOption(caller)) {
				buildUp += options[i].GetWeight();

				// Strict less-than keeps a zero-weight option from being picked at its boundary.
				if(roll < buildUp || buildUp >= totalWeight) {
					return options[i];
				}
			}
		}

		return default(T);
	}

	public static int GetOptionCount<T>(this List<T> options, object caller = null) where T : IWeightedOption {
		int count = 0;

		for (int i = 0; i < options.Count; i++) {
			if (options[i].IsAnOption (caller)) {
				count++;
			}
		}

		return count;
	}
}
}
