/*
 * Plans and walks routes through the shared WalkPathNode graph. At Start the pedestrian is routed
 * from the nearest node. A route is a chain of PathSteps, each the shortest node path to a random
 * destination: middle destinations are non-end nodes and the last one is an end point.
 * PedestrianMovement is given one node at a time and calls NodeReached, which advances the indices
 * and waits a random idle time between steps. After the final end point, the pedestrian teleports
 * to a different end point and a new route starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ValsaNex;

public class PedestrianPath : MonoBehaviour
{
    protected PedestrianMovement movement;

    public RandomFloat idleWaitTime;
    [HideInInspector]
    public TimerValue idleWaitTimer;
    public RandomInt middlePointAmount;

    /// <summary>
    /// pathIndex selects the current PathStep, and stepIndex selects the node within that step's
    /// path.
    /// </summary>
    protected List<PathStep> pathSteps;
    protected int pathIndex;
    protected int stepIndex;

    private void Awake()
    {
        movement = gameObject.GetComponentInChildren<PedestrianMovement>();
    }

    private void Start()
    {
        FirstRoute(false);
    }

    /// <summary>
    /// With startAtEnd set, only end-point nodes are considered; otherwise any node qualifies.
    /// </summary>
    protected void FirstRoute(bool startAtEnd)
    {
        float nearestDistance = float.MaxValue;
        WalkPathNode nearestNode = null;

        for (int i = 0; i < WalkPathNode.nodes.Count; i++)
        {
            WalkPathNode node = WalkPathNode.nodes[i];

            if (node.endPoint || !startAtEnd)
            {
                float distance = (node.transform.position - transform.position).sqrMagnitude;
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestNode = node;
                }
            }
        }
        movement.ResetMovement();
        SetupRoute(nearestNode, middlePointAmount.value);
    }

    /// <summary>
    /// Builds middlePoints + 1 steps, each starting where the previous one ended. Example: with
    /// middlePoints 2, steps 0 and 1 go to non-end nodes and step 2 goes to an end point.
    /// </summary>
    protected void SetupRoute(WalkPathNode startNode, int middlePoints)
    {
        WalkPathNode at = startNode;
        pathSteps = new List<PathStep>();

        pathIndex = 0;
        stepIndex = 0;

        for (int i = 0; i <= middlePoints; i++)
        {
            PathStep pathStep = CreatePathStep(at, i == middlePoints);
            at = pathStep.path[pathStep.path.Count - 1];
            pathSteps.Add(pathStep);
        }

        StartFollowingPath();
    }

    /// <summary>
    /// The final step picks among end points and the others among non-end nodes, always excluding
    /// the start node.
    /// </summary>
    protected PathStep CreatePathStep(WalkPathNode startNode, bool final)
    {
        // choose random destination
        WalkPathNode destination = null;
        List<WalkPathNode> possibleDestinations = new List<WalkPathNode>();
        for (int i = 0; i < WalkPathNode.nodes.Count; i++)
        {
            if (WalkPathNode.nodes[i] != startNode) // don't target this node
            {
                if (final == WalkPathNode.nodes[i].endPoint) // match the final requirement
                {
                    possibleDestinations.Add(WalkPathNode.nodes[i]);
                }
            }
        }
        destination = possibleDestinations[UnityEngine.Random.Range(0, possibleDestinations.Count)];

        PathStep step = new PathStep();
        step.path = GetShortestPath(startNode, destination);
        return step;
    }

    /// <summary>
    /// Returns the nodes from start to finish inclusive, or an empty list if finish was never
    /// reached. Nodes are expanded in the order they were queued, each once, and a stored distance
    /// is lowered whenever a shorter route through a later node is found.
    /// </summary>
    public List<WalkPathNode> GetShortestPath(WalkPathNode start, WalkPathNode finish)
    {
        nodes = new List<WalkPathNode>();												// Nodes to do relaxation on
        processed = new List<WalkPathNode> ();                                          // Nodes processed for shortest paths 
        backTrace = new Dictionary<WalkPathNode, NodeBacktrace>();  // Path from start to any node

        nodes.Add(start);
        backTrace.Add(start, new NodeBacktrace { previous = null, distance = 0 });

        while (nodes.Count > 0)
        {
            GetShortestPathNode(finish);
        }

        List<WalkPathNode> path = new List<WalkPathNode>();
        if (backTrace.ContainsKey(finish))
        {
            WalkPathNode backTracer = finish;
            while (backTracer != null)
            {
                path.Add(backTracer);
                backTracer = backTrace[backTracer].previous;
            }
            path.Reverse();
        }

        return path;
    }

    public class NodeBacktrace
    {
        public WalkPathNode previous;
        public float distance;
    }

    protected List<WalkPathNode> nodes;
    protected List<WalkPathNode> processed;
    protected Dictionary<WalkPathNode, NodeBacktrace> backTrace;

    /// <summary>
    /// Expands the oldest queued node. New neighbours are recorded with their distance through it
    /// and queued, except the finish node, which is never expanded. Known neighbours have their
    /// route replaced when this one is shorter.
    /// </summary>
    protected void GetShortestPathNode(WalkPathNode finish)
    {
        WalkPathNode target = nodes[0];
        foreach (KeyValuePair<WalkPathNode, float> kvp in target.adjacent)
        {
            if (!processed.Contains(kvp.Key))
            {
                if (!backTrace.ContainsKey(kvp.Key))
                {
                    backTrace.Add(kvp.Key, new NodeBacktrace
                    {
                        previous = target,
                        distance = backTrace[target].distance + kvp.Value
                    });

                    if (finish != kvp.Key)
                    {
                        nodes.Add(kvp.Key);
                    }
                }
                else if ((backTrace[target].distance + kvp.Value) < backTrace[kvp.Key].distance)
                {
                    backTrace[kvp.Key].previous = target;
                    backTrace[kvp.Key].distance = backTrace[target].distance + kvp.Value;
                }
            }
        }

        nodes.Remove(target);
        processed.Add(target);
    }

    /// <summary>
    /// Starts at index 1 because index 0 is the node the pedestrian already stands on. Example: for
    /// the path [A,B,C], the first target is B.
    /// </summary>
    protected void StartFollowingPath()
    {
        stepIndex++;

        PathStep step = pathSteps[pathIndex];
        movement.SetTarget(step.path[stepIndex], NodeReached);
    }

    // reached current node. did i reach the end?
    protected void NodeReached()
    {
        bool containsIdleTime = false;

        // When a step runs out, stepIndex resets to 0. That node is the one just reached, since
        // each step begins where the last ended, so after the idle wait the pedestrian arrives
        // there at once and then moves on.
        stepIndex++;
        if (stepIndex >= pathSteps[pathIndex].path.Count)
        {
            stepIndex = 0;
            containsIdleTime = true;
            pathIndex++;

            if (pathIndex >= pathSteps.Count)
            {
                EndReached();
                return;
            }
        }

        if (containsIdleTime)
        {
            idleWaitTimer.Run(idleWaitTime.value, StartMovingToNextNode, false);
        }
        else
        {
            StartMovingToNextNode();
        }
    }

    protected void StartMovingToNextNode()
    {
        movement.SetTarget(pathSteps[pathIndex].path[stepIndex], NodeReached);
    }

    /// <summary>
    /// Picks any end point other than the route's final node, teleports there, and plans a new
    /// route from it.
    /// </summary>
    protected void EndReached()
    {
        List<WalkPathNode> options = new List<WalkPathNode>();
        for (int w = 0; w < WalkPathNode.nodes.Count; w++)
        {
            WalkPathNode node = WalkPathNode.nodes[w];
            List<WalkPathNode> lastNodePath
                = pathSteps[pathSteps.Count - 1].path;
            if (node.endPoint && node != lastNodePath[lastNodePath.Count - 1])
            {
                options.Add(node);
            }
        }
        WalkPathNode chosen = options[UnityEngine.Random.Range(0, options.Count)];
        transform.position = chosen.transform.position;
        SetupRoute(chosen, middlePointAmount.value);
    }

    private void Update()
    {
        idleWaitTimer.Update(Time.deltaTime);
    }

    public class PathStep
    {
        public List<WalkPathNode> path;
    }
}
