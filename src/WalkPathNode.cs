using System.Collections.Generic;
using System;
using UnityEngine;
using ValsaNex;

public class WalkPathNode : MonoBehaviour
{
    /// <summary>
    /// Shared by every node in the scene; it is filled in Awake, so it holds all nodes by the time
    /// any Start runs FindConnections.
    /// </summary>
    public static List<WalkPathNode> nodes;

    public float connectionAngle;
    public float maxRange;
    public float maxPathWidth;
    public bool endPoint; // if can open on this

    public List<WalkPathNode> adjNodes;
    public List<float> adjDistances;

    public Dictionary<WalkPathNode, float> adjacent
    {
        get;
        protected set;
    }

    private void Awake()
    {
        if (nodes == null)
        {
            nodes = new List<WalkPathNode>();
        }
        nodes.Add(this);

        // The sprite is only an editor marker and is hidden at runtime.
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    private void Start()
    {
        FindConnections();
    }

    private void OnDestroy()
    {
        nodes.Remove(this);
    }

    /// <summary>
    /// Returns null when no node has endPoint set.
    /// </summary>
    public static WalkPathNode GetRandomEndPoint()
    {
        List<WalkPathNode> ends = new List<WalkPathNode>();
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].endPoint)
            {
                ends.Add(nodes[i]);
            }
        }

        if (ends.Count > 0)
        {
            return ends[UnityEngine.Random.Range(0, ends.Count)];
        }
        return null;
    }

    // link nodes based on angle and distance
    protected void FindConnections()
    {
        float maxRangeSqr = maxRange * maxRange;
        adjacent = new Dictionary<WalkPathNode, float>();
        for (int i = 0; i < nodes.Count; i++)
        {
            // Links are one-way: each node builds its own list, so A may list B while B does not
            // list A.
            if (adjacent.ContainsKey(nodes[i]) || nodes[i] == this) continue;
            Vector2 differenceVector = nodes[i].transform.position - transform.position;
            float sqrmag = differenceVector.sqrMagnitude;

            if (sqrmag <= maxRangeSqr)
            {
                bool blocked = false;
                WalkPathNode shouldRemove = null;

                // remove overlapping connections
                // this does not fix the issue of having two adjacents behind each other
                foreach (KeyValuePair<WalkPathNode, float> kvp in adjacent)
                {
                    Vector2 compareVector = kvp.Key.transform.position - transform.position;

                    float angle = differenceVector.GetAngle();
                    float compAngle = compareVector.GetAngle().ComparisonAngle(angle);
                    float marginalAngle = Mathf.Abs(angle - compAngle);

                    // check if the angle is close enough to determine an overlap
                    if (marginalAngle <= connectionAngle)
                    {
                        // make sure the saved instance is the closest
                        if (sqrmag < kvp.Value)
                        {
                            shouldRemove = kvp.Key; // closer: replace the old one
                        }
                        else
                        {
                            // A closer clashing link blocks the new one, whatever the order.
                            blocked = true;
                        }
                    }
                }

                // remove farther instance, unless the new one is blocked
                if (shouldRemove != null && !blocked)
                {
                    adjNodes.Remove(shouldRemove);
                    // Removes by value, so when two neighbours sit at exactly the same squared
                    // distance the wrong list entry can go and adjNodes and adjDistances fall out
                    // of step.
                    adjDistances.Remove(adjacent[shouldRemove]);
                    adjacent.Remove(shouldRemove);
                }

                if (!blocked)
                {
                    // Distances are stored squared, not as real lengths.
                    adjacent.Add(nodes[i], sqrmag);
                    adjNodes.Add(nodes[i]);
                    adjDistances.Add(sqrmag);
                }
            }
        }
    }
}
