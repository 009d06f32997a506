/*
 * Removes linear tilt from point series by fitting a least-squares line and replacing each Y with
 * its offset from that line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ViewModel.Profiles
{
    public struct LineEquation
    {
        public double Slope { get; set; }
        public double Intercept { get; set; }

        public double GetY(double x)
        {
            return Slope * x + Intercept;
        }
    }

    public static class TiltCorrection
    {
        /// <summary>
        /// Least squares: slope = Σ(x−x̄)(y−ȳ)/Σ(x−x̄)², intercept = ȳ − slope·x̄. For
        /// (0,1),(1,3),(2,5): x̄=1, ȳ=3, slope 4/2=2, intercept 1. An empty series makes Average
        /// throw; equal X values give a NaN slope.
        /// </summary>
        public static LineEquation LinearLineFitting(ICollection<Point> series)
        {
            double xAvg = series.Average(p => p.X);
            double yAvg = series.Average(p => p.Y);

            double denominator = 0.0;
            double numerator = 0.0;
            for (int i = 0; i < series.Count; i++)
            {
                double x_xAvg = series.ElementAt(i).X - xAvg;

                denominator += Math.Pow(x_xAvg, 2);
                numerator += x_xAvg * (series.ElementAt(i).Y - yAvg);
            }

            double slope = numerator / denominator;
            return new LineEquation()
            {
                Slope = slope,
                Intercept = yAvg - slope * xAvg,
            };
        }

        /// <summary>
        /// Residuals are shifted so the smallest becomes 0: line y=2x+1 with (0,0),(1,4),(2,5)
        /// gives −1,1,0, then 0,2,1. Evaluation is deferred until enumeration.
        /// </summary>
        public static IEnumerable<Point> CorrectTilt(ICollection<Point> series, LineEquation line)
        {
            var deltaYs = series.Select(p => p.Y - line.GetY(p.X));
            double minY = deltaYs.Min();

            return series.Zip(deltaYs, (p, y) => new { Point = p, Y = y })
                .Select(pair => new Point()
                {
                    X = pair.Point.X,
                    Y = pair.Y - minY
                });
        }

        #region Range
        /// <summary>
        /// Fits the line only to source[startIndex..endIndex] inclusive, but corrects every point
        /// of source.
        /// </summary>
        public static IEnumerable<Point> CorrectTilt(ICollection<Point> source, int startIndex, int endIndex)
        {
            List<Point> list = new List<Point>();

            for (int i = startIndex; i <= endIndex; i++)
            {
                list.Add(source.ElementAt(i));
            }

            return CorrectTilt(source, LinearLineFitting(list));
        }
        #endregion
    }
}
