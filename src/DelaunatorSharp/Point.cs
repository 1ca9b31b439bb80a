namespace DelaunatorSharp
{
    using System;

    /// <summary>
    /// Represents a point, X and Y
    /// </summary>
    public struct Point : IPoint
    {
        /// <summary>
        /// X value of the point
        /// </summary>
        public double X { get; set; }
        /// <summary>
        /// Y value of the point
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Creates a Point with X and Y
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets the string representation of the point
        /// </summary>
        /// <returns>string representation of point in X,Y format</returns>
        public override string ToString()
        {
            // Uses the current culture. With a comma decimal separator, X 1.5 and Y 2 print as
            // "1,5,2", which cannot be split back on the comma.
            return String.Format("{0},{1}", X, Y);
        }
    }
}
