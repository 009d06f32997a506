using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Next.Net.IP.Blobs
{
    public class ConvexHull
    {
        private readonly PointCollection _lowerHull;
        private readonly PointCollection _upperHull;

        public ConvexHull(IEnumerable<Point> points)
        {
            List<Point> sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            _lowerHull = _Chain(sorted);
            sorted.Reverse();
            _upperHull = _Chain(sorted);
        }

        public PointCollection LowerHull
        {
            get { return _lowerHull; }
        }

        public PointCollection UpperHull
        {
            get { return _upperHull; }
        }

        private static PointCollection _Chain(List<Point> sorted)
        {
            List<Point> chain = new List<Point>();
            foreach (Point p in sorted)
            {
                while (chain.Count >= 2 && _Cross(chain[chain.Count - 2], chain[chain.Count - 1], p) <= 0)
                {
                    chain.RemoveAt(chain.Count - 1);
                }
                chain.Add(p);
            }

            PointCollection hull = new PointCollection(chain);
            hull.Freeze();
            return hull;
        }

        private static double _Cross(Point o, Point a, Point b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        }
    }
}
