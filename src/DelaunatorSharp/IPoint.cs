/*
 * Mutable two-coordinate point contract; BiaxialData entries are triangulated as these.
 */
namespace DelaunatorSharp
{
    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
    }
}
