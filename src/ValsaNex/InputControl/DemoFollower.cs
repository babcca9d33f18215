/*
 * Steers this object toward a touch's world position plus a random offset that is rerolled on a
 * timer. Speed is capped by maxSpeed, and velocity changes are limited by acceleration.
 */
#region Packages 

using System.Linq;
using System;
using UnityEngine;

#endregion

namespace ValsaNex.InputControl
{
    public class DemoFollower : MonoBehaviour
    {
        public InputTouch targetTouch;
        public float maxSpeed;
        public float acceleration;
        public float randomOffset;
        public float randomOffsetTimeMin;
        public float randomOffsetTimeMax;

        private Vector2 targetPosition;
        private Vector2 velocity;

        private Vector2 randomOffsetV;
        private float randomOffsetTimer;

        // Update is called once per frame
        void Update()
        {
            if (targetTouch != null)
            {
                // With no touch, the last target position is kept.
                targetPosition = targetTouch.GetWorldPosition();
            }
            
            Vector2 target = targetPosition + randomOffsetV;
            float s = maxSpeed;
            Vector2 diff = target - transform.position.XY();
            // Speed scales with distance up to the cap. With maxSpeed 4, a gap of 1 unit gives 2,
            // and any gap of 2 units or more gives 4.
            s = Mathf.Min(maxSpeed, diff.magnitude * maxSpeed * 0.5f);
            Vector2 goal = diff.normalized * s;
            velocity = Vector2.MoveTowards(velocity, goal, acceleration * Time.deltaTime);
            transform.position = transform.position + velocity.WithZ(0f) * Time.deltaTime;

            randomOffsetTimer -= Time.deltaTime;
            if (randomOffsetTimer <= 0)
            {
                randomOffsetTimer = UnityEngine.Random.Range(randomOffsetTimeMin, randomOffsetTimeMax);
                // The offset has a random length up to randomOffset, and its direction comes from
                // rotating Vector2.up by a whole number from 0 to 359. The timer starts at zero,
                // so the first frame picks an offset.
                randomOffsetV = (Vector2.up * UnityEngine.Random.Range(0f, randomOffset)).RotateVector(UnityEngine.Random.Range(0, 360));
            }
        }
    }
}
