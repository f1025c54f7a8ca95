using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* over the level's path nodes, on the companion. Two points are linked when no obstacle stands
/// between them; cost and heuristic are straight-line distances.
/// </summary>
public class Astar_algorithm : MonoBehaviour
{
    public Transform[] pathNodes;
    public LayerMask obstacleMask;

    /// <summary>
    /// The nodes to walk through in order, ending with the target itself, or null when there is no
    /// path.
    /// </summary>
    public List<Transform> ExecuteAstar(Transform target)
    {
        // Point 0 is the companion, the last one the target.
        List<Vector3> points = new List<Vector3> { transform.position };
        foreach (Transform node in pathNodes)
        {
            points.Add(node.position);
        }
        points.Add(target.position);
        int goal = points.Count - 1;
        float[] cost = new float[points.Count];
        int[] from = new int[points.Count];
        bool[] closed = new bool[points.Count];
        for (int i = 1; i < points.Count; i++)
        {
            cost[i] = Mathf.Infinity;
        }
        int current = 0;
        while (current != goal)
        {
            closed[current] = true;
            for (int i = 0; i < points.Count; i++)
            {
                float step = cost[current] + Vector3.Distance(points[current], points[i]);
                if (!closed[i] && step < cost[i] && !Physics.Linecast(points[current], points[i], obstacleMask))
                {
                    cost[i] = step;
                    from[i] = current;
                }
            }
            current = -1;
            for (int i = 0; i < points.Count; i++)
            {
                if (!closed[i] && cost[i] < Mathf.Infinity && (current < 0 || cost[i] + Vector3.Distance(points[i], points[goal]) < cost[current] + Vector3.Distance(points[current], points[goal])))
                {
                    current = i;
                }
            }
            if (current < 0)
            {
                return null;
            }
        }
        List<Transform> path = new List<Transform>();
        for (int i = goal; i != 0; i = from[i])
        {
            path.Insert(0, i == goal ? target : pathNodes[i - 1]);
        }
        return path;
    }
}
