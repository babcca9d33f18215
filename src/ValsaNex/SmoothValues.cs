/*
 * Serializable helpers that ease a float, Vector2, Vector3 or Quaternion toward a target each time
 * Update is called with a frame's delta time. Each smooth holder keeps value, valueTarget and an
 * active flag, and hands the step itself to a LerpMoveValue, which applies a proportional lerp and
 * then a fixed-rate move in the same call. MorphingValue and OverGrowValue derive from SmoothValue
 * and steer its target over time, and SinusValue drives a sine wave from two SmoothValues.
 */
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Intended to use both move speed & lerp speed in the same movement.
    /// </summary>
    [System.Serializable]
    public class LerpMoveValue
    {
        /// <summary>
        /// Multiplied by delta time to give the lerp fraction for one call; zero or less skips the
        /// lerp step.
        /// </summary>
        public float lerpSpeed;
        /// <summary>
        /// Maximum distance covered per second after the lerp (degrees for quaternions); zero or
        /// less skips that step.
        /// </summary>
        public float moveSpeed;

        /// <summary>
        /// Copy the specified target.
        /// </summary>
        /// <param name="target">Target value.</param>
        public void Copy(LerpMoveValue target)
        {
            lerpSpeed = target.lerpSpeed;
            moveSpeed = target.moveSpeed;
        }

        /// <summary>
        /// Move the specified v, t and dt.
        /// </summary>
        /// <param name="v">Value</param>
        /// <param name="t">Target value</param>
        /// <param name="dt">Delta time</param>
        public float Move(float v, float t, float dt)
        {
            // The lerp runs first and MoveTowards then starts from the lerped value, so both
            // speeds add up: with lerpSpeed 5, moveSpeed 10 and dt 0.02, going from 0 toward 10
            // gives 1 after the lerp and 1.2 after the move. Mathf.Lerp clamps its factor, so
            // lerpSpeed * dt of 1 or more snaps straight to the target.
            if (lerpSpeed > 0)
            {
                v = Mathf.Lerp(v, t, lerpSpeed * dt);
            }

            if (moveSpeed > 0)
            {
                v = Mathf.MoveTowards(v, t, moveSpeed * dt);
            }

            return v;
        }

        /// <summary>
        /// Move the specified v, t and dt.
        /// </summary>
        /// <param name="v">Value</param>
        /// <param name="t">Target value</param>
        /// <param name="dt">Delta time</param>
        public Vector3 Move(Vector3 v, Vector3 t, float dt)
        {
            if (lerpSpeed > 0)
            {
                v = Vector3.Lerp(v, t, lerpSpeed * dt);
            }

            if (moveSpeed > 0)
            {
                v = Vector3.MoveTowards(v, t, moveSpeed * dt);
            }

            return v;
        }
        
        /// <summary>
        /// Move the specified v, t and dt.
        /// </summary>
        /// <param name="v">Value</param>
        /// <param name="t">Target value</param>
        /// <param name="dt">Delta time</param>
        public Vector2 Move(Vector2 v, Vector2 t, float dt)
        {
            if (lerpSpeed > 0)
            {
                v = Vector2.Lerp(v, t, lerpSpeed * dt);
            }

            if (moveSpeed > 0)
            {
                v = Vector2.MoveTowards(v, t, moveSpeed * dt);
            }

            return v;
        }

        /// <summary>
        /// Move a quaternion
        /// </summary>
        /// <param name="r">Rotation</param>
        /// <param name="t">Target</param>
        /// <param name="dt">Delta Time</param>
        public Quaternion Move(Quaternion r, Quaternion t, float dt)
        {
            if (lerpSpeed > 0)
            {
                r = Quaternion.Lerp(r, t, lerpSpeed * dt);
            }

            if (moveSpeed > 0)
            {
                r = Quaternion.RotateTowards(r, t, moveSpeed * dt);
            }

            return r;
        }
    }

    /// <summary>
    /// Wanders between random targets: each time timer runs out, it picks a new random target and a
    /// new random duration, then eases toward that target with the inherited speed.
    /// </summary>
    public class MorphingValue : SmoothValue
    {
        public RandomFloat randomTarget;
        public RandomFloat randomTime;
        public float timer;

        public void ResetTarget()
        {
            valueTarget = randomTarget.value;
            timer = randomTime.value;

            // Pulls the current value into the target range at once, so a changed range never
            // leaves the value easing in from outside it.
            value = Mathf.Clamp(value, randomTarget.minimum, randomTarget.maximum);
        }

        public override void Update(float time)
        {
            if (!active)
            {
                return;
            }

            base.Update(time);
            
            // The countdown keeps running while value sits on its target, so a new target is still
            // picked when timer expires.
            timer -= time;

            if (timer <= 0)
            {
                ResetTarget();
            }
        }

        public override void Copy(SmoothValue target)
        {
            base.Copy(target);
            
            // target must be a MorphingValue, or this cast throws; timer is not copied, so each
            // instance keeps its own countdown.
            MorphingValue m = (MorphingValue)target;

            randomTarget.Copy(m.randomTarget);
            randomTime.Copy(m.randomTime);
        }
    }

    [System.Serializable]
    public class OverGrowValue : SmoothValue
    {
        public float overgrow;
        public float overgrowRegain;
        public bool grow = true;

        public void Reset()
        {
            value = 0;
            valueTarget = overgrow;
        }

        public override void Update(float time)
        {
            if (!active)
            {
                return;
            }

            if (grow)
            {
                // When value and target both sit exactly at 1, the grow is finished and nothing
                // pushes it toward overgrow again.
                if (value != 1 || valueTarget != 1)
                {
                    // While the value is still at or under 1, the target is held at the peak so
                    // the value climbs past 1.
                    if (value <= 1)
                    {
                        valueTarget = overgrow;
                    }

                    base.Update(time);

                    if (value > 1 && valueTarget > 1)
                    {
                        // For example, with overgrow 1.2 and overgrowRegain 0.5, the target
                        // returns to 1 within 0.4 seconds after the value first exceeds 1, and the
                        // value follows it down.
                        valueTarget = Mathf.MoveTowards(valueTarget, 1, overgrowRegain * time);
                    }
                }
            }
            else
            {
                if (value > 0)
                {
                    valueTarget = 0;
                    base.Update(time);

                    // Once fully shrunk, Reset rearms the value so that setting grow again replays
                    // the overshoot from 0.
                    if (value <= 0)
                    {
                        Reset();
                    }
                }
            }
        }

        public override void Copy(SmoothValue target)
        {
            base.Copy(target);
            
            // target must be an OverGrowValue, or this cast throws.
            OverGrowValue smooth = (OverGrowValue)target;

            overgrow = smooth.overgrow;
            overgrowRegain = smooth.overgrowRegain;
            grow = smooth.grow;
        }
    }

    /// <summary>
    /// Random / constant float
    /// </summary>
    [System.Serializable]
    public class RandomFloat
    {
        public float constant;
        public float minimum;
        public float maximum;
        public bool useConstant = true;

        // The last value
        public float lastValue { get; protected set; }


        /// <summary>
        /// Randomizes the float it self
        /// </summary>
        public float value
        {
            get
            {
                if (useConstant)
                {
                    return constant;
                }

                // Float Random.Range includes both ends, and each read of value draws a new
                // number, which is the only time lastValue changes.
                lastValue = Random.Range(minimum, maximum);

                return lastValue;
            }

            set
            {
                // Writes are kept only in constant mode; in random mode the assigned number is
                // discarded.
                if (useConstant)
                {
                    constant = value;
                }
            }
        }

        public void Copy(RandomFloat target)
        {
            useConstant = target.useConstant;
            constant = target.constant;
            minimum = target.minimum;
            maximum = target.maximum;
        }
    }

    /// <summary>
    /// Random / constant int
    /// </summary>
    [System.Serializable]
    public class RandomInt
    {
        public int constant;
        public int minimum;
        public int maximum;
        public bool useConstant = true;
        
        // The last value
        public int lastValue { get; protected set; }


        /// <summary>
        /// Randomizes the int it self
        /// </summary>
        public int value
        {
            get
            {
                if (useConstant)
                {
                    return constant;
                }

                // Integer Random.Range excludes maximum, so minimum 1 and maximum 4 yield 1, 2 or
                // 3, and equal bounds return minimum.
                lastValue = Random.Range(minimum, maximum);

                return lastValue;
            }

            set
            {
                if (useConstant)
                {
                    constant = value;
                }
            }
        }

        public void Copy(RandomInt target)
        {
            useConstant = target.useConstant;
            constant = target.constant;
            minimum = target.minimum;
            maximum = target.maximum;
        }
    }

    [System.Serializable]
    public class SinusValue
    {
        public float x;
        public float value;
        public SmoothValue frequency = new SmoothValue();
        public SmoothValue strength = new SmoothValue();

        /// <summary>
        /// Reset the values
        /// </summary>
        public void Reset()
        {
            x = 0;
        }

        /// <summary>
        /// Reset this sinus with a random x value
        /// </summary>
        public void RandomReset()
        {
            // The float upper bound selects the float overload, so the start phase can be any real
            // angle within one full turn.
            x = Random.Range(0, (Mathf.PI * 2f));
        }

        /// <summary>
        /// Update the sinus logic
        /// </summary>
        /// <param name="time">Delta Time</param>
        public void Update(float time)
        {
            // These snapshots, taken before stepping, let the checks below tell whether frequency
            // or strength moved during this call.
            float fr = frequency.value;
            float st = strength.value;

            frequency.Update(time);
            strength.Update(time);

            // The phase advances while frequency is changing or positive, and a frequency settled
            // at zero or below freezes it. For example, frequency 2π and time 0.25 advance x by
            // π/2.
            if (fr != frequency.value || frequency.value > 0)
            {
                x += frequency.value * time;
            }

            // The output is recomputed while strength is changing or positive, so a strength
            // easing down to 0 ends with value exactly 0, which then stays put.
            if (st != strength.value || strength.value > 0)
            {
                value = Mathf.Sin(x) * strength.value;
            }
        }

        /// <summary>
        /// Copys the target value onto this instance
        /// </summary>
        /// <param name="target">Target.</param>
        public void Copy(SinusValue target)
        {
            frequency.Copy(target.frequency);
            strength.Copy(target.strength);
            x = target.x;
            value = target.value;
        }
    }

    [System.Serializable]
    public class SmoothQuaternion
    {
        public Quaternion value;
        public Quaternion valueTarget;
        public LerpMoveValue speed;
        public bool active = true;

        public virtual void Update(float time)
        {
            // Quaternion == is true when two rotations are nearly equal, so updating stops within
            // that tolerance without snapping onto the target.
            if (!active || value == valueTarget)
            {
                return;
            }

            value = speed.Move(value, valueTarget, time);
        }

        public virtual void Copy(SmoothQuaternion target)
        {
            value = target.value;
            valueTarget = target.valueTarget;
            speed.Copy(target.speed);
        }
    }

    [System.Serializable]
    public class SmoothValue
    {
        public float value;
        public float valueTarget;
        public LerpMoveValue speed;
        public bool active = true;

        public virtual void Update(float time)
        {
            // The float comparison is exact, unlike the approximate == of the vector and
            // quaternion types.
            if (!active || value == valueTarget)
            {
                return;
            }

            value = speed.Move(value, valueTarget, time);
        }

        /// <summary>
        /// Copies speed field by field into this instance's own LerpMoveValue, so the two never
        /// share it; active is left unchanged.
        /// </summary>
        public virtual void Copy(SmoothValue target)
        {
            value = target.value;
            valueTarget = target.valueTarget;
            speed.Copy(target.speed);
        }
    }

    [System.Serializable]
    public class SmoothVector2
    {
        public Vector2 value;
        public Vector2 valueTarget;
        public LerpMoveValue speed;
        public bool active = true;

        public virtual void Update(float time)
        {
            // Vector2 == allows a small tolerance, so updating stops close to the target rather
            // than exactly on it.
            if (!active || value == valueTarget)
            {
                return;
            }

            value = speed.Move(value, valueTarget, time);
        }

        public virtual void Copy(SmoothVector2 target)
        {
            value = target.value;
            valueTarget = target.valueTarget;
            speed.Copy(target.speed);
        }
    }

    [System.Serializable]
    public class SmoothVector3
    {
        public Vector3 value;
        public Vector3 valueTarget;
        public LerpMoveValue speed;
        public bool active = true;

        public virtual void Update(float time)
        {
            if (!active || value == valueTarget)
            {
                return;
            }

            value = speed.Move(value, valueTarget, time);
        }

        public virtual void Copy(SmoothVector3 target)
        {
            value = target.value;
            valueTarget = target.valueTarget;
            speed.Copy(target.speed);
        }
    }
}
