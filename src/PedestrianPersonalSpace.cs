/*
 * Pushes pedestrians apart when they get too close. Every instance registers in a shared static
 * list. Each frame it checks all the others and pushes its own body away, with a force that rises
 * from zero at spaceRange to the full pushForce at minimumRange or closer.
 */
using UnityEngine;
using System.Collections.Generic;
using ValsaNex;

public class PedestrianPersonalSpace : MonoBehaviour
{
    public static List<PedestrianPersonalSpace> pedestrianSpaces;
    public float spaceRange;
    public float minimumRange;
    public PedestrianMovement movement { get; protected set; }

    public float pushForce;

    private void Awake()
    {
        if (pedestrianSpaces == null)
        {
            pedestrianSpaces = new List<PedestrianPersonalSpace>();
        }

        pedestrianSpaces.Add(this);
        movement = gameObject.GetComponent<PedestrianMovement>();
        gameObject.GetComponent<PedestrianIdentity>().Register(OnIdentitySet);
    }

    private void OnDestroy()
    {
        pedestrianSpaces.Remove(this);
    }

    private void Update()
    {
        float spaceRange2 = (spaceRange * spaceRange);
        for (int i = 0; i < pedestrianSpaces.Count; i++)
        {
            if (pedestrianSpaces[i] != this)
            {
                Vector3 towardsOther = transform.position - pedestrianSpaces[i].transform.position;
                // Doubling the vertical gap makes the space an ellipse half as tall as it is wide.
                towardsOther.y = towardsOther.y * 2f;
                float distance2 = towardsOther.sqrMagnitude;
                if (distance2 <= spaceRange2)
                {
                    float distance = Mathf.Sqrt(distance2);
                    float correctedDistance = Mathf.Max(0f, distance - minimumRange);
                    float correctedRange = (spaceRange - minimumRange);
                    // Example: with a spaceRange of 10, a minimumRange of 2 and a distance of 6,
                    // the corrected distance is 4 of 8, giving a strength of 0.5.
                    float percentDistance = 1f - (correctedDistance / correctedRange);
                    Vector2 push = (Vector2)(towardsOther.normalized * percentDistance * pushForce);
                    movement.PushAway(push);
                }
            }
        }
    }

    protected void OnIdentitySet(PedestrianIdentity identity)
    {
        // Keeps minimumRange at the same fraction of the new spaceRange, so the fraction must be
        // read before spaceRange is overwritten. Example: 2 of 10 is 0.2, so a new range of 15
        // gives a minimum of 3.
        float percent = (minimumRange / spaceRange);
        spaceRange = identity.personalSpace;
        minimumRange = (percent * spaceRange);
    }
}
