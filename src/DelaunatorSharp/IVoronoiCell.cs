/*
 * Voronoi cell contract: its polygon points as an array, plus an index.
 */
namespace DelaunatorSharp
{
    public interface IVoronoiCell
    {
        IPoint[] Points { get; }
        int Index { get; }
    }
}
