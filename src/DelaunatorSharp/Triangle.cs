namespace DelaunatorSharp
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a triangle
    /// </summary>
    public struct Triangle : ITriangle
    {
        /// <summary>
        /// Index of the triangle
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Gets the points of the triangle
        /// </summary>
        public IEnumerable<IPoint> Points { get; set; }
       
        /// <summary>
        /// Creates a new Triangle
        /// </summary>
        /// <param name="t">Triangle index</param>
        /// <param name="points">triangle vertexes</param>
        public Triangle(int t, IEnumerable<IPoint> points) 
        {
            // The sequence is kept as given, not copied. A lazy sequence is evaluated again on
            // every read of Points.
            Points = points;
            Index = t;
        }
    }
}
