/*
 * Builds the WPF geometries used to show image blobs and holds the blob's bounding rectangle and
 * outline points. PolygonGeometry turns a point list into one closed figure, and
 * ConvexHullGeometry joins the lower and upper hull polygons into one area.
 * CreateSubtractedGeometry cuts a set of inner polygons out of a rectangle, and CreateOnPoint
 * draws a small square around each point. These static helpers and the private one use no instance
 * state. A new BlobShape gets a half-transparent blue fill, no stroke and an empty Geometry, and
 * the Points setter freezes whatever collection it is given.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;


    using Drawing = System.Windows.Media;


    public class BlobShape : ShapeBase
    {
        #region methods

        public static Geometry PolygonGeometry(PointCollection points)
        {
            // An empty collection returns Geometry.Empty, because points[0] below would throw on
            // it.
            if (points.Count == 0)
            {
                return Drawing.Geometry.Empty;
            }

            return new PathGeometry()
            {
                Figures = new PathFigureCollection()
                {
                    new PathFigure()
                    {
                        // The polyline repeats points[0], so its first step has zero length, and
                        // IsClosed adds the closing edge. For A, B, C the figure is A, A, B, C and
                        // back to A. The false argument leaves the segment unstroked.
                        StartPoint = points[0],
                        IsClosed = true,
                        Segments = new PathSegmentCollection()
                        {
                            new PolyLineSegment(points, false)
                        }
                    }
                }
            };
        }

        public static Geometry ConvexHullGeometry(Next.Net.IP.Blobs.ConvexHull convex)
        {
            // Each half is closed on its own before the union, so the result covers the area of
            // both halves.
            return new CombinedGeometry(
                PolygonGeometry(convex.LowerHull),
                PolygonGeometry(convex.UpperHull))
            {
                GeometryCombineMode = GeometryCombineMode.Union
            };
        }

        public static CombinedGeometry CreateSubtractedGeometry(Rect bound, IEnumerable<PointCollection> innerGroups)
        {
            var fullGeometry = new RectangleGeometry(new Rect(bound.X, bound.Y, bound.Width, bound.Height));
            var excludeGeometry = new StreamGeometry();

            excludeGeometry.Dispatcher.Invoke((Action)(() =>
            {
                using (var context = excludeGeometry.Open())
                {
                    foreach (var group in innerGroups)
                    {
                        // A group with no points throws here. Each group becomes a filled, closed
                        // figure, and its edges are not stroked.
                        context.BeginFigure(group[0], true, true);
                        context.PolyLineTo(group, false, true);
                    }
                }
            }));

            // Exclude keeps the part of the rectangle that lies outside every inner figure.
            return new CombinedGeometry(GeometryCombineMode.Exclude, fullGeometry, excludeGeometry);
        }

        private Geometry CreateOnPoint(PointCollection points)
        {
            var streamGeometry = new StreamGeometry()
            {
                FillRule = FillRule.Nonzero
            };

            using (var context = streamGeometry.Open())
            {
                foreach (var p in points)
                {
                    // The square is 1.5 units wide, centred on the point. For (10, 20) its corners
                    // run from (9.25, 19.25) to (10.75, 20.75).
                    var delta = 0.75;
                    var recPoints = new PointCollection()
                    {
                        new Point(p.X - delta, p.Y - delta),
                        new Point(p.X + delta, p.Y - delta),
                        new Point(p.X + delta, p.Y + delta),
                        new Point(p.X - delta, p.Y + delta),
                    };
                    context.BeginFigure(recPoints[0], true, true);
                    // The figure is already closed, so the closing edge back to the first corner
                    // is drawn even though the corner list repeats it.
                    context.PolyLineTo(recPoints, true, true);
                }
            }

            return streamGeometry;
        }

        #endregion methods

        #region constructor

        /// <summary>
        /// The empty collection still passes through the Points setter, so it is frozen like any
        /// other.
        /// </summary>
        public BlobShape() : this(new Rect(), new PointCollection())
        {
        }

        public BlobShape(Rect bound, PointCollection points)
        {
            Fill = new SolidColorBrush(Colors.Blue)
            {
                Opacity = 0.5
            };

            Stroke = null;

            Geometry = Drawing.Geometry.Empty;

            Bound = bound;
            Points = points;
        }

        #endregion constructor

        #region private member
        private Rect _bound;
        private PointCollection _points;
        #endregion private member

        #region properties

        public Rect Bound
        {
            get { return _bound; }
            set
            {
                _bound = value;
                OnPropertyChanged("Bound");
            }
        }

        public PointCollection Points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                if (_points == null)
                {
                    throw new ArgumentNullException("value");
                }

                // After this the caller's collection is read-only, and any later change to it
                // throws InvalidOperationException.
                if (!_points.IsFrozen)
                {
                    _points.Freeze();
                }
                OnPropertyChanged("Points");
            }
        }

        #endregion properties
    }
}
