/*
 * Steers a pedestrian's Rigidbody2D toward one WalkPathNode at a time and reports arrival through
 * a callback. Each physics step blends in a random offset so walkers spread across the path, and
 * clamps that offset to the node's path width. Velocity then eases toward the desired velocity,
 * changing by at most acceleration per second. The offset target is rerolled on a repeating timer,
 * and speed is copied from the identity once its archetype is set.
 */
using UnityEngine;
using System;
using ValsaNex;

public class PedestrianMovement : MonoBehaviour
{
    public RandomFloat speedRandom;
    public float speed;
    public float acceleration;
    /// <summary>
    /// Compared against a squared distance, so 64 means within 8 units.
    /// </summary>
    public float reachNodeRange = 64f;
    public RandomFloat offsetResetTime;
    public TimerValue offsetResetTimer;
    public float offsetRange = 64f;
    public float offsetLerpSpeed;
    protected Vector2 targetOffset;
    protected Vector2 offset;

    public Rigidbody2D body { get; protected set; }

    protected WalkPathNode targetNode;
    protected Action reachCallback;

    private void Awake()
    {
        body = gameObject.GetComponent<Rigidbody2D>();
        ResetMovement();
        offsetResetTimer.Run(offsetResetTime.value, NewTargetOffset, false);
        NewTargetOffset();

        PedestrianIdentity identity = gameObject.GetComponent<PedestrianIdentity>();
        if (identity != null)
        {
            identity.Register(OnIdentitySet);
        }
    }

    public void ResetMovement()
    {
        body.velocity = Vector2.zero;
    }

    protected void OnIdentitySet(PedestrianIdentity identity)
    {
        speed = identity.speed;
    }

    public void SetTarget(WalkPathNode targetNode, Action reachCallback)
    {
        this.targetNode = targetNode;
        this.reachCallback = reachCallback;
    }

    private void FixedUpdate()
    {
        offsetResetTimer.Update(Time.fixedDeltaTime);

        Vector2 desiredVelocity = Vector2.zero;

        Vector3 targetPosition = Vector3.zero;

        if (targetNode != null)
        {
            offset = Vector2.Lerp(offset, targetOffset, offsetLerpSpeed * Time.fixedDeltaTime);

            Vector2 finalOffset = offset;
            if (targetNode.maxPathWidth > 0f)
            {
                // A path width of 0 or less disables clamping. Example: a width of 3 turns an
                // offset of (4,0) into (3,0).
                float maxPathWidth2 = (targetNode.maxPathWidth * targetNode.maxPathWidth);
                if (finalOffset.sqrMagnitude > maxPathWidth2)
                {
                    finalOffset = offset.normalized * targetNode.maxPathWidth;
                }
            }

            targetPosition = targetNode.transform.position + finalOffset.WithZ(0f);
            desiredVelocity = (Vector2)((targetPosition - transform.position).normalized * speed);
        }

        // Example: an acceleration of 10 with a 0.02 s step changes velocity by at most 0.2 per
        // step.
        body.velocity = Vector2.MoveTowards(body.velocity, desiredVelocity, acceleration * Time.fixedDeltaTime);

        if (targetNode != null)
        {
            float distance = ((targetPosition) - transform.position).sqrMagnitude;
            if (distance <= reachNodeRange)
            {
                // The target is cleared before the callback, so the callback can set the next
                // target without it being wiped.
                targetNode = null;
                reachCallback();
            }
        }
    }

    protected void NewTargetOffset()
    {
        // Picks a direction in whole degrees and a distance up to offsetRange, then rearms the
        // timer for the next reroll.
        targetOffset = Vector2.up.RotateVector(UnityEngine.Random.Range(0, 360)) * UnityEngine.Random.Range(0f, offsetRange);
        offsetResetTimer.Run(offsetResetTime.value, NewTargetOffset, false);
    }

    public void PushAway(Vector2 force)
    {
        body.AddForce(force * Time.deltaTime, ForceMode2D.Force);
    }
}
