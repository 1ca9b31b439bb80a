namespace DelaunatorSharp
{

    /// <summary>
    /// Represents a Voronoi cell
    /// </summary>
    public struct VoronoiCell : IVoronoiCell
    {

        /// <summary>
        /// Gets the points that make up the cell
        /// </summary>
        public IPoint[] Points { get; set; }

        /// <summary>
        /// Gets the index of the cell
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Creates a new cell
        /// </summary>
        /// <param name="triangleIndex">Triangle index</param>
        /// <param name="points">Points that make up the cell.</param>
        public VoronoiCell(int triangleIndex, IPoint[] points)
        {
            // The caller's array is kept by reference, so later changes to its elements show
            // through Points.
            Points = points;
            Index = triangleIndex;
        }
    }
}
