namespace DelaunatorSharp
{
    /// <summary>
    /// A triangulation edge between points P and Q.
    /// </summary>
    public interface IEdge
    {
        /// <summary>
        /// Point A
        /// </summary>
        IPoint P { get; }
        /// <summary>
        /// Point B
        /// </summary>
        IPoint Q { get; }

        int Index { get; }
    }
}
