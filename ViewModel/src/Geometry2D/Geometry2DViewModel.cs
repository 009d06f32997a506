/*
 * Keeps a measurement result in step with a shape drawn over a surface. The result is rebuilt
 * whenever the shape's Geometry changes, a new shape is assigned, or the surface is replaced. For
 * a line, the roughness profile is taken at once from the pixels along it. For triangles, ellipses
 * and rectangles, a background task scans every pixel, keeps those inside the shape and attaches
 * them as the profile. IsDone is cleared at each rebuild and set again once the matching profile
 * is ready.
 */
using Next.Net;
using DrawingControls = Next.Net.WPF.Controls.DrawingControls;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;
using Next.Net.WPF.Controls.Shapes;
using ViewModel.Commons;
using ViewModel.Profiles;
using ViewModel.Profiles.Methods;
using ViewModel.Profiles.Series;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Media3D = System.Windows.Media.Media3D;

namespace ViewModel.Geometry2D
{
    public class Geometry2DViewModel : SeriesBase
    {
        private ShapeBase _shape;
        private GeometryResultBaseModel _geometryResultBaseModel;
        public Geometry2DViewModel()
        {
        }
        /// <summary>
        /// False while an inside-shape scan is pending. Set true immediately for lines and any
        /// other shape type, and after the scan only if no newer result has replaced the one being
        /// filled.
        /// </summary>
        public bool IsDone { get; set; } = false;


        /// <summary>
        /// A single instance is reused for every line result; only its Series is replaced each
        /// time.
        /// </summary>
        private RoughnessViewModel _roughness = new RoughnessViewModel();
        public override Surface Surface
        {
            get => base.Surface;
            set
            {
                base.Surface=value;
                // A recompute happens only when both the surface and the shape are present.
                if (Surface == null || Shape == null) return;
                _ShapePropertyChangedCallback(null, new PropertyChangedEventArgs("Geometry"));
            }
        }
        public ShapeBase Shape
        {
            get => _shape;
            set
            {
                // Detaching from the old shape first stops its later changes from rebuilding this
                // result.
                if (_shape != null)
                {
                    _shape.PropertyChanged -= _ShapePropertyChangedCallback;
                }
                _shape = value;
                if (_shape != null)
                {
                    // Computes once for the new shape before subscribing, so the result matches
                    // the shape even if it never changes again.
                    _ShapePropertyChangedCallback(null, new PropertyChangedEventArgs("Geometry"));
                    _shape.PropertyChanged += _ShapePropertyChangedCallback;
                }
                OnPropertyChanged("Shape");
            }
        }
        public GeometryResultBaseModel GeometryResult
        {
            get => _geometryResultBaseModel;
            set
            {
                _geometryResultBaseModel = value;
                OnPropertyChanged("GeometryResult");
            }
        }
        private void _ShapePropertyChangedCallback(object p, PropertyChangedEventArgs e)
        {
            // Only changes to the Geometry property trigger a rebuild; other shape properties are
            // ignored.
            if (e.PropertyName.Equals("Geometry"))
            {
                IsDone = false;
                if (Shape is TriangleShape)
                {
                    TriangleShape tShape = Shape as TriangleShape;
                    // An empty geometry leaves the previous result in place and starts no scan.
                    if (!tShape.Geometry.IsEmpty())
                    {
                        GeometryResult = GeometryParser.CreateGeometryResult(Surface, tShape);
                        // The scan is started but not awaited, so this handler continues while it
                        // runs in the background.
                        ShapeInRangePoints(tShape);
                    }
                }
                else if (Shape is EllipseShape)
                {
                    EllipseShape eShape = Shape as EllipseShape;
                    if (!eShape.Geometry.IsEmpty())
                    {
                        GeometryResult = GeometryParser.CreateGeometryResult(Surface, eShape);
                        ShapeInRangePoints(eShape);
                    }
                }
                else if (Shape is RectangleShape)
                {
                    RectangleShape rShape = Shape as RectangleShape;
                    if (!rShape.Geometry.IsEmpty())
                    {
                        GeometryResult = GeometryParser.CreateGeometryResult(Surface, rShape);
                        ShapeInRangePoints(rShape);
                    }
                }
                else if (Shape is LineShape)
                {
                    LineShape lShape = Shape as LineShape;
                    if (!lShape.Geometry.IsEmpty())
                    {
                        GeometryResult = GeometryParser.CreateGeometryResult(Surface, lShape);
                        List<System.Drawing.Point> points = GeometryParser.ParseLinePoints(lShape.Geometry as LineGeometry);
                        // The line's pixel points become the profile series, and the shared
                        // roughness object is attached to the new result.
                        _roughness.Series = PointSeries.CreateProfile(Surface, points);
                        GeometryResult.Roughness = _roughness;
                    }
                }
                Thread.Sleep(1);
                // True at once for lines and other shapes. For the three area shapes it stays
                // false until the scan below finishes.
                IsDone = !(Shape is TriangleShape || Shape is EllipseShape || Shape is RectangleShape);
            }
        }
        private async Task ShapeInRangePoints(ShapeBase shape)
        {
            // Captures the result the scan belongs to, so its roughness is written into that
            // object even if GeometryResult is replaced meanwhile.
            var result = GeometryResult;
            await Task.Run(() =>
            {
                PointSeries profile = new PointSeries();
                // Every pixel is tested, so a 1000x1000 surface costs 1,000,000 inside checks,
                // whatever the shape's size.
                IEnumerable<int> rangeY = Enumerable.Range(0, Surface.Height);
                IEnumerable<int> rangeX = Enumerable.Range(0, Surface.Width);
                foreach (var indexY in rangeY)
                {
                    foreach (int indexX in rangeX)
                    {
                        DrawingControls.Point checkPoint = new DrawingControls.Point() { X = indexX, Y = indexY };
                        bool isRange = false;
                        if (shape is TriangleShape)
                        {
                            isRange = GetTriangleInRangePoint((shape as TriangleShape).Points, checkPoint);
                        }
                        else if (shape is EllipseShape)
                        {
                            isRange = GetEllipseInRangePoint(shape as EllipseShape, checkPoint);
                        }
                        else if (shape is RectangleShape)
                        {
                            isRange = GetRectangleRangePoint(shape as RectangleShape, checkPoint);
                        }
                        if (isRange)
                        {
                            // X is the column, Y is the surface height at that pixel, and Position
                            // combines column, row and height. The mask flag is carried along.
                            ProfilePoint profilePoint = new ProfilePoint()
                            {
                                X = checkPoint.X,
                                Y = Surface.At((int)checkPoint.X, (int)checkPoint.Y),
                                Position = new Media3D.Point3D(checkPoint.X, checkPoint.Y, Surface.At((int)checkPoint.X, (int)checkPoint.Y)),
                                IsMask = Surface.IsMask((int)checkPoint.X, (int)checkPoint.Y)
                            };
                            profile.Add(profilePoint);
                        }
                    }
                }

                result.Roughness = new RoughnessViewModel() { Series = profile };
            }
            ).ConfigureAwait(false);
            // IsDone is set only if GeometryResult is still the captured object. Because of
            // ConfigureAwait(false), this line may run on a thread pool thread.
            if (result == GeometryResult) IsDone = true;
        }
        private bool GetRectangleRangePoint(RectangleShape shape, DrawingControls.Point checkPoint)
        {
            bool isRange = false;
            // The bounds are normalized, so it does not matter which corner is the start and which
            // the end.
            double minX = Math.Min(shape.StartPoint.X, shape.EndPoint.X);
            double minY = Math.Min(shape.StartPoint.Y, shape.EndPoint.Y);
            double maxX = Math.Max(shape.StartPoint.X, shape.EndPoint.X);
            double maxY = Math.Max(shape.StartPoint.Y, shape.EndPoint.Y);

            double xSqr = Math.Pow(maxX - minX, 2);
            double ySqr = Math.Pow(maxY - minY, 2);

            // (x-minX)*w lying between 0 and w² is the same as minX ≤ x ≤ maxX when the width w is
            // above zero. For start (10,5) and end (2,8), w is 8 and x = 12 gives 80 > 64, so the
            // point is outside. When w is 0, every x passes on that axis.
            if ((0 <= (checkPoint.X - minX) * (maxX - minX) && (checkPoint.X - minX) * (maxX - minX) <= xSqr) && (0 <= (checkPoint.Y - minY) * (maxY - minY) && (checkPoint.Y - minY) * (maxY - minY) <= ySqr))
            {
                isRange = true;
            }
            return isRange;
        }
        private bool GetEllipseInRangePoint(EllipseShape shape, DrawingControls.Point checkPoint)
        {
            bool isRange = false;
            // Tests a circle of Radius around Center, boundary included. With center (5,5) and
            // radius 2, point (6,6) gives 2 ≤ 4 and is inside, while (7,7) gives 8 > 4 and is
            // outside.
            if (Math.Pow(shape.Radius, 2) >= (Math.Pow(shape.Center.X - checkPoint.X, 2) + (Math.Pow(shape.Center.Y - checkPoint.Y, 2))))
            {
                isRange = true;
            }
            return isRange;
        }
        private bool GetTriangleInRangePoint(System.Collections.ObjectModel.ObservableCollection<DrawingControls.Point> points, DrawingControls.Point checkPoint)
        {
            double all = TriangleArea(points[0].X, points[0].Y, points[1].X, points[1].Y, points[2].X, points[2].Y);
            double t1 = TriangleArea(checkPoint.X, checkPoint.Y, points[1].X, points[1].Y, points[2].X, points[2].Y);
            double t2 = TriangleArea(points[0].X, points[0].Y, checkPoint.X, checkPoint.Y, points[2].X, points[2].Y);
            double t3 = TriangleArea(points[0].X, points[0].Y, points[1].X, points[1].Y, checkPoint.X, checkPoint.Y);
            // A point inside the triangle splits it into three parts whose areas add up to the
            // whole; outside points give a larger sum. The tolerance is relative, so for a
            // zero-area triangle it is zero.
            return Math.Abs(all - (t1 + t2 + t3)) <= all * 1e-9;
        }
        private double TriangleArea(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // Half the absolute cross-product term. For (0,0), (4,0), (0,3): 0*(0-3) + 4*(3-0) +
            // 0*(0-0) = 12, giving an area of 6.
            return Math.Abs((x1 * (y2 - y3) + x2 * (y3 - y1) + x3 * (y1 - y2)) / 2.0);
        }
    }
}
