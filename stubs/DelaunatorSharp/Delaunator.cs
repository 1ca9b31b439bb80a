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

        private class Circle
        {
            public int[] Corners;
            public double X, Y, RadiusSquared;
        }

        public Delaunator(IPoint[] points)
        {
            this.points = points;
            int n = points.Length;
            if (n < 3)
                return;

            double minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
            double maxX = points.Max(p => p.X), maxY = points.Max(p => p.Y);
            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-9) * 100d;
            double midX = (minX + maxX) / 2d, midY = (minY + maxY) / 2d;
            // The corners of a triangle around all points are at indices n, n+1 and n+2.
            double[] x = points.Select(p => p.X).Concat(new[] { midX - 2d * size, midX, midX + 2d * size }).ToArray();
            double[] y = points.Select(p => p.Y).Concat(new[] { midY - size, midY + 2d * size, midY - size }).ToArray();

            var open = new List<Circle> { Create(x, y, n, n + 1, n + 2) };
            var closed = new List<Circle>();
            // Points are inserted by increasing X: a circle that lies wholly left of a point can
            // hold no later point either, so it is closed and no longer tested.
            foreach (int i in Enumerable.Range(0, n).OrderBy(k => x[k]))
            {
                var edges = new Dictionary<long, int[]>();
                for (int j = open.Count - 1; j >= 0; j--)
                {
                    Circle c = open[j];
                    double dx = x[i] - c.X;
                    if (dx > 0d && dx * dx > c.RadiusSquared)
                    {
                        closed.Add(c);
                    }
                    else if (dx * dx + (y[i] - c.Y) * (y[i] - c.Y) >= c.RadiusSquared)
                    {
                        continue;
                    }
                    else
                    {
                        // The triangle's edges bound the hole; an edge shared by two removed triangles does not.
                        for (int e = 0; e < 3; e++)
                        {
                            int a = c.Corners[e], b = c.Corners[(e + 1) % 3];
                            long key = Math.Min(a, b) * (long)(n + 3) + Math.Max(a, b);
                            if (!edges.Remove(key))
                                edges.Add(key, new[] { a, b });
                        }
                    }
                    open[j] = open[open.Count - 1];
                    open.RemoveAt(open.Count - 1);
                }
                foreach (var edge in edges.Values)
                    if (Math.Abs((x[edge[1]] - x[edge[0]]) * (y[i] - y[edge[0]]) - (y[edge[1]] - y[edge[0]]) * (x[i] - x[edge[0]])) > 1e-12)
                        open.Add(Create(x, y, edge[0], edge[1], i));
            }
            triangles.AddRange(closed.Concat(open).Select(c => c.Corners).Where(t => t[0] < n && t[1] < n && t[2] < n));
        }

        private static Circle Create(double[] x, double[] y, int a, int b, int c)
        {
            double bx = x[b] - x[a], by = y[b] - y[a], cx = x[c] - x[a], cy = y[c] - y[a];
            double d = 2d * (bx * cy - by * cx);
            double ux = (cy * (bx * bx + by * by) - by * (cx * cx + cy * cy)) / d;
            double uy = (bx * (cx * cx + cy * cy) - cx * (bx * bx + by * by)) / d;
            return new Circle { Corners = new[] { a, b, c }, X = x[a] + ux, Y = y[a] + uy, RadiusSquared = ux * ux + uy * uy };
        }

        public IEnumerable<ITriangle> GetTriangles()
        {
            for (int i = 0; i < triangles.Count; i++)
                yield return new Triangle(i, triangles[i].Select(j => points[j]).ToArray());
        }
    }
}
