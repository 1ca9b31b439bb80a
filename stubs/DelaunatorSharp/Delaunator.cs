// Stand-in for the DelaunatorSharp library's Delaunator (not served by NuGet here): a plain Bowyer-Watson
// Delaunay triangulation with the members the project calls. Triangles keep the caller's point objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DelaunatorSharp
{
    public class Delaunator
    {
        private readonly IPoint[] points;
        private readonly List<int[]> triangles = new List<int[]>();

        public Delaunator(IPoint[] points)
        {
            this.points = points;
            if (points.Length < 3)
                return;

            double minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
            double maxX = points.Max(p => p.X), maxY = points.Max(p => p.Y);
            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-9) * 100d;
            double midX = (minX + maxX) / 2d, midY = (minY + maxY) / 2d;
            // The three corners of a triangle around all points, at indices n, n+1, n+2.
            double[] x = points.Select(p => p.X).Concat(new[] { midX - 2d * size, midX, midX + 2d * size }).ToArray();
            double[] y = points.Select(p => p.Y).Concat(new[] { midY - size, midY + 2d * size, midY - size }).ToArray();
            int n = points.Length;

            var working = new List<int[]> { new[] { n, n + 1, n + 2 } };
            for (int i = 0; i < n; i++)
            {
                var bad = working.Where(t => InCircumcircle(x, y, t, x[i], y[i])).ToList();
                var edges = new List<int[]>();
                foreach (var t in bad)
                    for (int e = 0; e < 3; e++)
                    {
                        int a = t[e], b = t[(e + 1) % 3];
                        int shared = edges.FindIndex(d => (d[0] == b && d[1] == a) || (d[0] == a && d[1] == b));
                        if (shared >= 0)
                            edges.RemoveAt(shared);
                        else
                            edges.Add(new[] { a, b });
                    }
                working.RemoveAll(t => bad.Contains(t));
                foreach (var edge in edges)
                    if (Math.Abs(Cross(x, y, edge[0], edge[1], i)) > 1e-12)
                        working.Add(new[] { edge[0], edge[1], i });
            }
            triangles.AddRange(working.Where(t => t[0] < n && t[1] < n && t[2] < n));
        }

        private static double Cross(double[] x, double[] y, int a, int b, int c)
        {
            return (x[b] - x[a]) * (y[c] - y[a]) - (y[b] - y[a]) * (x[c] - x[a]);
        }

        private static bool InCircumcircle(double[] x, double[] y, int[] t, double px, double py)
        {
            double ax = x[t[0]] - px, ay = y[t[0]] - py;
            double bx = x[t[1]] - px, by = y[t[1]] - py;
            double cx = x[t[2]] - px, cy = y[t[2]] - py;
            double det = (ax * ax + ay * ay) * (bx * cy - cx * by)
                       - (bx * bx + by * by) * (ax * cy - cx * ay)
                       + (cx * cx + cy * cy) * (ax * by - bx * ay);
            // The sign of the determinant depends on the triangle's winding.
            return Cross(x, y, t[0], t[1], t[2]) > 0 ? det > 0 : det < 0;
        }

        public IEnumerable<ITriangle> GetTriangles()
        {
            for (int i = 0; i < triangles.Count; i++)
                yield return new Triangle(i, triangles[i].Select(j => points[j]).ToArray());
        }
    }
}
