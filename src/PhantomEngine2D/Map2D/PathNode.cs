/*
 * A search record for one grid cell: the cost from the start, an estimated remaining cost, their
 * sum, and the previous node.
 */
namespace PhantomEngine2D.Map2D
{
    public class PathNode
    {
        public Microsoft.Xna.Framework.Point Position { get; set; }

        public int PathLengthFromStart { get; set; }

        public PathNode CameFrom { get; set; }

        public int HeuristicEstimatePathLength { get; set; }

        public int EstimateFullPathLength
        {
            // Recomputed on each read, so changing either part updates the total.
            get { return this.PathLengthFromStart + this.HeuristicEstimatePathLength; }
        }
    }
}
