/*
 * Computes the convex hull of integer System.Drawing points by gift wrapping. The walk starts at
 * the leftmost point. At each hull point it keeps replacing the candidate with any point that
 * makes a counterclockwise turn, per _Orientation, and the point that survives becomes the next
 * hull point. The walk stops when it returns to the starting index.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System.Collections.Generic;
    using System.Drawing;

    internal class _ConvexHull
    {
        enum eOrientation
        {
            Collinear = 0,
            ClockWise = 1,
            CounterClockWise = 2
        }

        static eOrientation _Orientation(Point p, Point q, Point r)
        {
            // This is the sign of a cross product. For p = (0,0), q = (1,0) and r = (1,1) it gives
            // 0*0 - 1*1 = -1, which counts as CounterClockWise.
            var value = (q.Y - p.Y) * (r.X - q.X) - (q.X - p.X) * (r.Y - q.Y);

            if (value == 0)
            {
                return eOrientation.Collinear;
            }
            else
            {
                // Zero was handled above, so only negative values reach CounterClockWise here.
                return value <= 0 ? eOrientation.CounterClockWise : eOrientation.ClockWise;
            }
        }

        public static List<Point> Generate(List<Point> points)
        {
            var p = points.Count;
            // Fewer than three points return null, not an empty list.
            if (p < 3)
            {
                return null;
            }

            var hull = new List<Point>();

            // find left most
            var s = 0;
            // On a tie in X, the lowest index is kept.
            for (var i = 1; i < p; i++)
            {
                if (points[i].X < points[s].X)
                {
                    s = i;
                }
            }

            var start = s;

            do
            {
                hull.Add(points[start]);

                // The next point in the list is the first candidate, and the loop below replaces
                // it with any point that lies counterclockwise of it as seen from the current
                // point.
                var shuffle = (start + 1) % p;
                for (var i = 0; i < p; i++)
                {
                    // if it makes a counterclock-wise, we found a better shuffle
                    if (_Orientation(points[start], points[i], points[shuffle]) == eOrientation.CounterClockWise)
                    {
                        shuffle = i;
                    }

                }
                start = shuffle;
            }
            while (start != s);

            return hull;
        }
    }
}
