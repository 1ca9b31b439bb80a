namespace DelaunatorSharp
{
    using System;

    /// <summary>
    /// TEdge of a triangle
    /// </summary>
    public struct Edge : IEdge
    {
        /// <summary>
        /// First endpoint [P ==> Q]
        /// </summary>
        public IPoint P { get; set; }
        /// <summary>
        /// Second endpoint [P ==> Q]
        /// </summary>
        public IPoint Q { get; set; }

        /// <summary>
        /// Global edge index, [3 * triangle index + edge]
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Creates a new Edge
        /// </summary>
        /// <param name="e">Global edge index</param>
        /// <param name="p">P side</param>
        /// <param name="q">Q side</param>
        public Edge(int e, IPoint p, IPoint q)
        {
            // As a struct, default(Edge) has null P and Q and Index 0, so Index 0 alone does not
            // show that an edge was set.
            Index = e;
            P = p;
            Q = q;
        }
    }
}
