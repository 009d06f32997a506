/*
 * Turns drawn shapes into integer pixel points and physical measurements. PointGenerator
 * rasterises a straight segment by stepping one pixel at a time along its longer axis.
 * GeometryParser passes those points to PointSeries.CreateProfile to build a profile along a line
 * geometry. It also measures triangle, ellipse, rectangle and line shapes, multiplying each pixel
 * difference by the surface's per-axis Resolution.
 */
using Next.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles
{
    public static class PointGenerator
    {
        /// <summary>
        /// Returns every pixel on the segment, with both endpoints included, by stepping one unit
        /// along the longer axis and computing the other coordinate from the slope. For example,
        /// (0,0) to (4,2) gives dx=4, dy=2 and m=0.5, so X steps from 0 to 4 and Y takes the values
        /// 0, 0.5, 1, 1.5 and 2. After rounding this yields (0,0),(1,1),(2,1),(3,2),(4,2). When
        /// start equals end, the result is a single point.
        /// </summary>
        public static List<System.Drawing.Point> InLines(System.Drawing.Point start, System.Drawing.Point end)
        {
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;

            // m is dy/dx, or 0 for a vertical segment. The Y-stepping branch uses 0 to mean "keep
            // X fixed".
            double m = dx == 0 ? 0 : dy / dx;
            // When |dx| equals |dy|, the code steps along Y.
            bool isVariableX = Math.Abs(dx) > Math.Abs(dy);

            // Each step is +1 or -1 on the stepped axis and 0 on the other axis.
            int xVariable = isVariableX ? start.X > end.X ? -1 : 1 : 0;
            int yVariable = isVariableX ? 0 : start.Y > end.Y ? -1 : 1;

            List<System.Drawing.Point> resultPoints = new List<System.Drawing.Point>();

            // The axis that is not stepped is held at 0 on both sides of its comparison, so only
            // the stepped axis ends the loop. Its bound is placed one step past the end point so
            // that the end point is included. The values are always whole numbers moving by
            // exactly 1, so the != comparison is reached.
            for (double x = isVariableX ? start.X : 0, endX = isVariableX ? end.X + xVariable : 0, y = isVariableX ? 0 : start.Y, endY = isVariableX ? 0 : end.Y + yVariable;
                x != endX || y != endY;
                    x += xVariable, y += yVariable)
            {
                double mapX = x, mapY = y;

                if (isVariableX)
                {
                    // Stepping along X: y = m·(x − start.X) + start.Y.
                    mapY = m * (mapX - start.X) + start.Y;
                }
                else
                {
                    // Stepping along Y, X is found by inverting the slope. When dx is 0, m is 0
                    // and X stays at start.X, which draws the vertical line.
                    mapX = start.X + (m == 0 ? 0 : (mapY - start.Y) / m);
                }
                // Adding 0.5 and then truncating rounds halves upward for non-negative
                // coordinates. For example, 1.5 becomes 2.
                resultPoints.Add(new System.Drawing.Point((int)(mapX + 0.5), (int)(mapY + 0.5)));
            }

            return resultPoints;
        }

        public static List<System.Drawing.Point> InLines(System.Windows.Point start, System.Windows.Point end)
        {
            // Fractional WPF coordinates are truncated toward zero before rasterising.
            return InLines(new System.Drawing.Point((int)start.X, (int)start.Y), new System.Drawing.Point((int)end.X, (int)end.Y));
        }
    }

    public static class GeometryParser
    {
        public static List<System.Drawing.Point> ParseLinePoints(System.Windows.Media.LineGeometry lineGeometry)
        {
            return PointGenerator.InLines(lineGeometry.StartPoint, lineGeometry.EndPoint);
        }

        /// <summary>
        /// Builds a profile series from the pixels under a geometry. An empty geometry produces an
        /// empty point list, which is still passed to PointSeries.CreateProfile. A StreamGeometry
        /// returns null, so callers must allow for null. Ellipse and rectangle geometries throw
        /// NotImplementedException, and any other type throws Exception.
        /// </summary>
        public static PointSeries CreateProfile(Surface surface, System.Windows.Media.Geometry geometry)
        {
            List<System.Drawing.Point> points = null;
            // Emptiness is checked first, so an empty line geometry takes the empty-list path
            // instead of being rasterised.
            if (geometry.IsEmpty() == true)
            {
                points = new List<System.Drawing.Point>();
            }
            else if (geometry is System.Windows.Media.LineGeometry)
            {
                points = ParseLinePoints(geometry as System.Windows.Media.LineGeometry);
            }
            else if (geometry is System.Windows.Media.StreamGeometry)
            {
                // 작업 중 발생한 버그로 작업이 끝났는데도 상태가 Set 
                // (Set이면 Profile 작업이 끝날 때까지 무한 대기함.)
                // 그래서 수정
                return null;
            }
            else if (geometry is System.Windows.Media.EllipseGeometry)
            {
                throw new NotImplementedException("Ellipse geoemtry in Point Generator.");
            }
            else if (geometry is System.Windows.Media.RectangleGeometry)
            {
                throw new NotImplementedException("Rectangle geoemtry in Point Generator.");
            }
            else
            {
                throw new Exception("Not supported geometry type, cannot update point series");
            }

            return PointSeries.CreateProfile(surface, points);
        }

        /// <summary>
        /// Measures a drawn shape in surface units according to its type. A shape that matches no
        /// branch returns a bare GeometryResultBaseModel with no measurements filled in.
        /// </summary>
        public static ViewModel.Geometry2D.GeometryResultBaseModel CreateGeometryResult(Surface surface, Next.Net.WPF.Controls.Shapes.ShapeBase shape)
        {
            ViewModel.Geometry2D.GeometryResultBaseModel result = new ViewModel.Geometry2D.GeometryResultBaseModel();

            List<System.Drawing.Point> points = null;

            if (shape is Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons.TriangleShape)
            {
                var triangle = shape as Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons.TriangleShape;
                var triangleResult = new ViewModel.Geometry2D.GeometryTriangleResultModel();

                // This guarantees a list exists before the three side lengths are appended in
                // order.
                if (triangleResult.Length == null)
                {
                    triangleResult.Length = new System.Collections.ObjectModel.ObservableCollection<double>();
                }

                // 길이 계산
                for (int i = 0; i < 3; i++)
                {
                    // Sides are taken as 0→1, 1→2 and 2→0. The last one closes the triangle, so
                    // Length[i] is the side that starts at vertex i.
                    if (i == 2)
                    {
                        points = PointGenerator.InLines(triangle.Points[i], triangle.Points[0]);
                    }
                    else
                    {
                        points = PointGenerator.InLines(triangle.Points[i], triangle.Points[i + 1]);
                    }

                    // 길이 값
                    double sideLength = ViewModel.Geometry2D.PointGeometry.GetTotalDistance(surface, points);
                    triangleResult.Length.Add(sideLength);
                }

                // 면적 계산
                double halfRound = (triangleResult.Length[0] + triangleResult.Length[1] + triangleResult.Length[2]) / 2.0;
                // Area comes from Heron's formula. For sides 3, 4 and 5, s = 6 and the area is
                // √(6·3·2·1) = 6. Math.Max(0) keeps Sqrt from returning NaN when measured lengths
                // give a slightly negative product.
                triangleResult.Area = Math.Sqrt(Math.Max(0.0, halfRound * (halfRound - triangleResult.Length[0]) * (halfRound - triangleResult.Length[1]) * (halfRound - triangleResult.Length[2])));

                result = triangleResult;
            }
            else if (shape is Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses.EllipseShape)
            {
                var ellipse = shape as Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses.EllipseShape;
                var ellipseResult = new ViewModel.Geometry2D.GeometryEllipseResultModel();

                // The radius is the distance from Center to RadiusPoint, with each axis scaled by
                // its own resolution. Area and circumference then treat the shape as a circle of
                // that radius. For example, offsets of 3 and 4 at resolution 1 give radius 5 and
                // area 25π.
                ellipseResult.Radius = Math.Sqrt(Math.Pow(Math.Abs(ellipse.Center.X - ellipse.RadiusPoint.X) * surface.Resolution.X, 2) +
                                                    Math.Pow(Math.Abs(ellipse.Center.Y - ellipse.RadiusPoint.Y) * surface.Resolution.Y, 2));
                ellipseResult.Area = Math.PI * Math.Pow(ellipseResult.Radius, 2);
                ellipseResult.Circumference = Math.PI * 2.0 * ellipseResult.Radius;

                result = ellipseResult;
            }
            else if (shape is Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles.RectangleShape)
            {
                var rectangle = shape as Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles.RectangleShape;
                var rectangleResult = new ViewModel.Geometry2D.GeometryRectangleResultModel();

                // Min and Max order the corners, so a rectangle dragged in any direction still
                // gets a non-negative width and height. Round is the perimeter: width 2 and height
                // 3 give 10.
                double left = Math.Min(rectangle.StartPoint.X, rectangle.EndPoint.X) * surface.Resolution.X;
                double top = Math.Min(rectangle.StartPoint.Y, rectangle.EndPoint.Y) * surface.Resolution.Y;

                double right = Math.Max(rectangle.StartPoint.X, rectangle.EndPoint.X) * surface.Resolution.X;
                double bottom = Math.Max(rectangle.StartPoint.Y, rectangle.EndPoint.Y) * surface.Resolution.Y;

                rectangleResult.Width = right - left;
                rectangleResult.Height = bottom - top;
                rectangleResult.Round = (rectangleResult.Width + rectangleResult.Height) * 2;
                rectangleResult.Area = (rectangleResult.Width) * (rectangleResult.Height);

                result = rectangleResult;
            }
            else if (shape is Next.Net.WPF.Controls.Shapes.LineShape)
            {
                var line = shape as Next.Net.WPF.Controls.Shapes.LineShape;
                // The distance is Euclidean after scaling each axis. For example, differences of 3
                // and 4 pixels at resolution 1 give 5.
                result = new ViewModel.Geometry2D.GeometryLineResultModel()
                {
                    Distance = Math.Sqrt(Math.Pow(Math.Abs(line.Start.X - line.End.X) * surface.Resolution.X, 2) +
                                            Math.Pow(Math.Abs(line.Start.Y - line.End.Y) * surface.Resolution.Y, 2)),
                };
            }

            return result;
        }
    }
}
