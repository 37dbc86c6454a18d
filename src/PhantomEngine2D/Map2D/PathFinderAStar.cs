/*
 * Searches the grid with A* for a four-way route. FindPath keeps an open list of PathNode entries
 * and a set of finished positions. Each round it takes the open node with the lowest estimate,
 * expands it through GetNeighbours, and adds new entries or improves waiting ones. CameFrom links
 * carry the route, which GetPathForNode turns into a list once the goal is taken. The field is
 * read as field[x, y].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace PhantomEngine2D.Map2D
{
    /// <summary>
    /// A* over the map grid. A step goes up, down, left or right into a cell whose value is 0;
    /// the start cell may hold the object that moves. The Manhattan distance is the heuristic.
    /// </summary>
    public class PathFinderAStar
    {
        /// <summary>
        /// Returns the cells from start to goal, both included, or null when the goal can't be
        /// reached.
        /// </summary>
        public List<Point> FindPath(int[,] field, Point start, Point goal)
        {
            // Positions already expanded; once a position is added here it is never reopened.
            var closedSet = new HashSet<Point>();
            var openSet = new List<PathNode>();
            openSet.Add(new PathNode()
            {
                Position = start,
                CameFrom = null,
                PathLengthFromStart = 0,
                HeuristicEstimatePathLength = GetHeuristicPathLength(start, goal)
            });

            while (openSet.Count > 0)
            {
                // A linear scan each round. OrderBy is stable, so on equal estimates the node
                // added earliest wins.
                PathNode currentNode = openSet.OrderBy(node => node.EstimateFullPathLength).First();
                // The goal is tested when it is taken from the open list, not when it is
                // generated, so a start equal to the goal returns a one-cell path.
                if (currentNode.Position == goal)
                    return GetPathForNode(currentNode);

                openSet.Remove(currentNode);
                closedSet.Add(currentNode.Position);

                foreach (PathNode neighbourNode in GetNeighbours(currentNode, goal, field))
                {
                    if (closedSet.Contains(neighbourNode.Position))
                        continue;

                    PathNode openNode = openSet.FirstOrDefault(node => node.Position == neighbourNode.Position);
                    if (openNode == null)
                    {
                        openSet.Add(neighbourNode);
                    }
                    else if (openNode.PathLengthFromStart > neighbourNode.PathLengthFromStart)
                    {
                        // A shorter way to a cell already waiting: keep the shorter one.
                        openNode.CameFrom = currentNode;
                        // The heuristic part stays as it was, since the position is the same.
                        openNode.PathLengthFromStart = neighbourNode.PathLengthFromStart;
                    }
                }
            }

            return null;
        }

        private static int GetHeuristicPathLength(Point from, Point to)
        {
            // From (1,2) to (4,0) this gives 3 + 2 = 5.
            return Math.Abs(from.X - to.X) + Math.Abs(from.Y - to.Y);
        }

        private static IEnumerable<PathNode> GetNeighbours(PathNode pathNode, Point goal, int[,] field)
        {
            Point[] neighbourPoints = new Point[]
            {
                new Point(pathNode.Position.X + 1, pathNode.Position.Y),
                new Point(pathNode.Position.X - 1, pathNode.Position.Y),
                new Point(pathNode.Position.X, pathNode.Position.Y + 1),
                new Point(pathNode.Position.X, pathNode.Position.Y - 1)
            };

            foreach (Point point in neighbourPoints)
            {
                // Dimension 0 is X and dimension 1 is Y; cells off the grid are skipped.
                if (point.X < 0 || point.X >= field.GetLength(0))
                    continue;
                if (point.Y < 0 || point.Y >= field.GetLength(1))
                    continue;
                // The goal must also hold 0, or it is never reached and FindPath returns null; the
                // start cell is never tested.
                if (field[point.X, point.Y] != 0)
                    continue;

                yield return new PathNode()
                {
                    Position = point,
                    CameFrom = pathNode,
                    PathLengthFromStart = pathNode.PathLengthFromStart + 1,
                    HeuristicEstimatePathLength = GetHeuristicPathLength(point, goal)
                };
            }
        }

        private static List<Point> GetPathForNode(PathNode pathNode)
        {
            var result = new List<Point>();
            PathNode currentNode = pathNode;
            while (currentNode != null)
            {
                result.Add(currentNode.Position);
                currentNode = currentNode.CameFrom;
            }
            // The walk runs from the goal back to the start node, whose CameFrom is null.
            // Reversing puts the start first, as in (0,0), (1,0), (2,0).
            result.Reverse();
            return result;
        }
    }
}
