/*
 * Finds a path across a float grid with A*. GetPathTo keeps open and closed node lists and
 * repeatedly moves the open node with the lowest pathCost plus goalCost into the closed list. It
 * expands that node by the offsets in dirs into cells that IsPathable accepts. Each Node holds its
 * parent, so on reaching the goal GetFullPath walks the chain back, and GetPathTo reverses it into
 * start-to-goal order. FindNode and ContainsNode search the lists linearly by position. A null
 * result means the open list emptied before the goal was reached.
 */
#region AStar

using UnityEngine;
using System.Collections.Generic;

public class AStar
{
    public class Node
    {
        public Vector2 pos;
        public int pathCost;
        public int goalCost;
        public Node parent;

        /// <summary>
        /// Costs are computed here, so the parent must already hold its final pathCost.
        /// </summary>
        public Node(Vector2 newPos, Vector2 goal, Node newParent)
        {
            parent = newParent;
            pos = newPos;
            Recalculate(goal);
        }

        public int totalCost
        {
            get
            {
                return pathCost + goalCost;
            }
        }

        public void Recalculate(Vector2 goal)
        {
            goalCost = GetGoalCost(goal);
            pathCost = GetPathCost(parent);
        }

        /// <summary>
        /// Sums the floored absolute x and y differences; from (2,3) toward (5,1) that is 3 + 2 =
        /// 5.
        /// </summary>
        public int GetGoalCost(Vector2 goal)
        {
            int cost = 0;
            float _x = goal.x;
            float _currentX = pos.x;
            float diffX = _x - _currentX;
            _x = goal.y;
            _currentX = pos.y;
            float diffY = _x - _currentX;
            cost += Mathf.FloorToInt(Mathf.Abs(diffX));
            cost += Mathf.FloorToInt(Mathf.Abs(diffY));
            return cost;
        }
        // generate path cost based on hierachical anscestry of parents
        public int GetPathCost(Node newParent)
        {
            // One more than the parent's pathCost, or 0 with no parent, so a node three steps from
            // the start costs 3.
            int pathCost = 0;

            if (newParent != null)
            {
                pathCost += newParent.pathCost;
                pathCost += 1;
            }

            return pathCost;
        }

        /// <summary>
        /// Walks from this node (the goal) back to the start node.
        /// </summary>
        public List<Vector2> GetFullPath()
        {
            // The list runs from this node back to the root, both ends included.
            List<Vector2> path = new List<Vector2>();

            Node p = this;
            while (p != null)
            {
                path.Add(p.pos);
                p = p.parent;
            }

            return path;
        }
    }
    // ensures pathfinder stays inside the bounds of nav grid and is failsafe if the map is not  yet loaded

    public static bool IsPathable(float[,] grid, Vector2 pos) {
        bool isPathable = true;
        // Bounds are checked before indexing, so an off-grid position returns false instead of
        // throwing; on a 10 by 10 grid, x = 10 is rejected.
        if (pos.x < 0 || pos.x >= grid.GetLength(0) || pos.y < 0 || pos.y >= grid.GetLength(1))
        {
            return false;
        }
        // Positions are floored to cells, and a cell value of 0.01 or less counts as blocked.
        if (grid[Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y)] <= 0.01f)
        {
            return false;
        }

        return isPathable;
    }

    // matches coordinates for node creation
    public static Node FindNode(List<Node> nodeList, Vector2 newNode)
    {
        foreach (Node n in nodeList)
        {
            if (n.pos == newNode)
                return n;
        }
        return null;
    }

    public static bool ContainsNode(List<Node> nodeList, Vector2 newNode)
    {
        if (FindNode(nodeList, newNode) == null)
            return false;
        return true;
    }

    public static List<Vector2> GetPathTo(float[,] grid, Vector2 from, Vector2 to)
    {
        List<Node> nodesOpen = new List<Node>();
        List<Node> nodesClosed = new List<Node>();
        Vector2[] dirs = {  new Vector2(0, 1),      // n
                            new Vector2(1, 0),      // e
                            new Vector2(0, -1),     // s
                            new Vector2(-1, -1),
                            new Vector2(-1, 0),
                            new Vector2(-1, 1)
                        };
        // The start node has pathCost 0 and waits in the open list until the first pass picks it.
        Node firstNode = new Node(from, to, null);
        nodesOpen.Add(firstNode);
        Node currentNode = firstNode;


        while (true)
        {
            // The goal test sees the node expanded on the previous pass, so a start equal to the
            // goal returns a one-point path at once.
            if (currentNode.pos == to)
            {
                List<Vector2> fullPath = currentNode.GetFullPath();
                fullPath.Reverse();
                Debug.Log("Found full path! Nodes: " + fullPath.Count);
                return fullPath;
            }
            if (nodesOpen.Count == 0)
            {
                Debug.Log("No path found from " + from + " to " + to);
                return null;
            }
            // Strict less-than keeps the earliest open node among equal totals.
            int cost = int.MaxValue;
            Node lowestDist = null;
            foreach (Node n in nodesOpen)
            {
                if (n.totalCost < cost)
                {
                    lowestDist = n;
                    cost = n.totalCost;
                }
            }
            if (lowestDist != null) 
            {
                currentNode = lowestDist;
                nodesOpen.Remove(lowestDist);
                nodesClosed.Add(lowestDist);
            }
            foreach (Vector2 i in dirs)
            {
                Vector2 temp = currentNode.pos + i;
                if (IsPathable(grid, temp))
                {
                    if (ContainsNode(nodesClosed, temp) == false)
                    {
                        Node temp2 = new Node(temp, to, currentNode);
                        // When the cell is already open, the fresh node is dropped. The existing
                        // one is re-parented only if reaching it through currentNode is cheaper: a
                        // parent at pathCost 4 gives 5, while a current node at 2 gives 3, so it
                        // switches.
                        if (ContainsNode(nodesOpen, temp2.pos))
                        {
                            Node findNode = FindNode(nodesOpen, temp2.pos);
                            int currentPathCost = findNode.GetPathCost(currentNode);
                            if (currentPathCost < findNode.GetPathCost(findNode.parent))
                            {
                                findNode.parent = currentNode;
                                // Recalculate refreshes both costs from the new parent.
                                findNode.Recalculate(to);
                            }
                        }
                        else
                            nodesOpen.Add(temp2);
                    }
                }
            }
        }
    }
}
#endregion
