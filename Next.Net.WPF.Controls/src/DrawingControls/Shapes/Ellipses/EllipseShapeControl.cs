/*
 * Lets the user draw a circle by clicking a center and then a second point that fixes the radius,
 * and afterwards drag either point to move or resize it. While drawing, the Draw_* overrides step
 * DrawState from Begin to OnDrawing to End. Once the state is End, the preview handlers wired in
 * the constructor take over editing. Drags change RenderEllipse live, and the result is copied
 * into Ellipse on button release. A radius point is accepted only when the whole circle stays
 * inside Owner.
 */
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses
{
    public class EllipseShapeControl : DrawableShapeControl
    {
        /// <summary>
        /// Half-size in pixels of the square hit area around a handle. _InRange needs both axis
        /// distances strictly below it, so a press at (104,96) hits a handle at (100,100), but one
        /// at (105,100) does not.
        /// </summary>
        protected const int K_CLICK_BOUNDARY_OFFSET = 5;

        public static readonly DependencyProperty EllipseProperty = DependencyProperty.RegisterAttached(nameof(Ellipse),
            typeof(EllipseShape), typeof(EllipseShapeControl), new PropertyMetadata(new EllipseShape()));

        /// <summary>
        /// Reads the value stored under ShapeProperty and casts it, so a value of another type
        /// throws InvalidCastException.
        /// </summary>
        public static EllipseShape GetEllipseProperty(DependencyObject obj)
        {
            return (EllipseShape) obj.GetValue(ShapeProperty);
        }

        private static void SetEllipseProperty(DependencyObject obj, EllipseShape value)
        {
            obj.SetValue(ShapeProperty, value);
        }

        private EllipseShape Ellipse => GetEllipseProperty(this);
        private EllipseShape RenderEllipse => GetEllipseProperty(this);

        /// <summary>
        /// Writes through RenderShapeProperty, not EllipseProperty.
        /// </summary>
        private static void SetRenderEllipseProperty(DependencyObject obj, EllipseShape value)
        {
            obj.SetValue(RenderShapeProperty, value);
        }

        /// <summary>
        /// Set when a press lands on the center handle; while it is set, dragging moves the whole
        /// circle.
        /// </summary>
        private bool _isCenterClipped;

        /// <summary>
        /// Set when a press lands on the radius handle; while it is set, dragging resizes the
        /// circle.
        /// </summary>
        private bool _isRadiusClipped;

        public EllipseShapeControl(EllipseShape ellipseShape) : base(ellipseShape)
        {
            RenderShape = RenderEllipse;
            PreviewMouseLeftButtonDown += (_, e) =>
            {
                var p = e.GetPosition(Owner);
                // The center is tested first, so when the two handles lie within the hit area of
                // each other, the press moves the circle rather than resizing it.
                if (_InRange(p, RenderEllipse.Center))
                {
                    _isCenterClipped = true;
                    return;
                }

                if (_InRange(p, RenderEllipse.RadiusPoint))
                {
                    _isRadiusClipped = true;
                    return;
                }
            };
            PreviewMouseLeftButtonUp += (_, e) =>
            {
                // Edits are committed to Ellipse only once drawing has finished; during drawing,
                // Draw_MouseLeftButtonDown keeps the two in step.
                if (DrawState == eDrawStates.End)
                {
                    _isCenterClipped = false;
                    _isRadiusClipped = false;
                    Ellipse.Center = RenderEllipse.Center;
                    Ellipse.RadiusPoint = RenderEllipse.RadiusPoint;
                }
            };
            PreviewMouseMove += (_, e) =>
            {
                if ((DrawState == eDrawStates.End) && e.LeftButton == MouseButtonState.Pressed)
                {
                    var point = e.GetPosition(Owner);
                    // Clamps the pointer into the owner, e.g. with a width of 200, x=250 becomes
                    // 199 and x=-3 becomes 0.
                    var maxX = Owner.ActualWidth - 1;
                    var maxY = Owner.ActualHeight - 1;
                    point.X = point.X < 0 ? 0 : point.X > maxX ? maxX : point.X;
                    point.Y = point.Y < 0 ? 0 : point.Y > maxY ? maxY : point.Y;


                    if (_isCenterClipped)
                    {
                        // Shifts the radius point by the same offset as the center, keeping the
                        // radius. Center (100,100), radius point (130,100) and pointer (110,105)
                        // give a center of (110,105) and a radius point of (140,105). No fit check
                        // is made here.
                        var beforeCenter = new Point(RenderEllipse.Center);
                        RenderEllipse.Center = new Point(point);
                        beforeCenter.X = RenderEllipse.RadiusPoint.X + (point.X - beforeCenter.X);
                        beforeCenter.Y = RenderEllipse.RadiusPoint.Y + (point.Y - beforeCenter.Y);
                        RenderEllipse.RadiusPoint = new Point(beforeCenter);
                    }
                    else if (_isRadiusClipped)
                    {
                        if (_EllipseInRangePoints(point))
                        {
                            RenderEllipse.RadiusPoint = new Point(point);
                        }
                    }
                }
                else if (e.LeftButton == MouseButtonState.Released)
                {
                    _isCenterClipped = false;
                    _isRadiusClipped = false;
                }
            };
        }

        public EllipseShapeControl() : this(new EllipseShape())
        {
        }

        private bool _InRange(System.Windows.Point p1, System.Windows.Point p2)
        {
            return (Math.Abs(p1.X - p2.X) < K_CLICK_BOUNDARY_OFFSET) && (Math.Abs(p1.Y - p2.Y) < K_CLICK_BOUNDARY_OFFSET);
        }

        /// <summary>
        /// Takes the distance from the center to mousePoint as the radius and samples the circle at
        /// whole degrees 0 to 365, flooring each offset. It fails if any sample falls below 1 or
        /// beyond size minus 1. For example, center (50,50) and point (80,90) give r=50, and at
        /// 180° x=0, so the result is false.
        /// </summary>
        private bool _EllipseInRangePoints(System.Windows.Point mousePoint)
        {
            var r = Math.Sqrt(Math.Pow(Math.Abs(RenderEllipse.Center.X - mousePoint.X), 2) +
                              Math.Pow(Math.Abs(RenderEllipse.Center.Y - mousePoint.Y), 2));
            for (int i = 0; i < 366; i++)
            {
                var x = RenderEllipse.Center.X + Math.Floor(r * Math.Cos(i * (Math.PI / 180)));
                var y = RenderEllipse.Center.Y + Math.Floor(r * Math.Sin(i * (Math.PI / 180)));
                if (x < 1 || y < 1 || x > Owner.ActualWidth - 1 || y > Owner.ActualHeight - 1)
                {
                    return false;
                }
            }

            return true;
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Ellipse is null)
            {
                return;
            }

            // Red dots of radius 3 mark both handles only while the pointer is over a finished
            // circle.
            if (IsMouseOver && (DrawState == eDrawStates.End))
            {
                drawingContext.DrawEllipse(Brushes.Red, new Pen(Brushes.Red, 3.0), RenderEllipse.Center, 3.0, 3.0);
                drawingContext.DrawEllipse(Brushes.Red, new Pen(Brushes.Red, 3.0), RenderEllipse.RadiusPoint, 3.0,
                    3.0);
            }
        }

        /// <summary>
        /// The first click sets the center and enters OnDrawing. The second click finishes only if
        /// the circle fits, otherwise the state stays OnDrawing for another try.
        /// </summary>
        protected override void Draw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DrawState == eDrawStates.Begin)
            {
                RenderEllipse.Center = new Point(e.GetPosition(Owner));
                Ellipse.Center = RenderEllipse.Center;
                DrawState = eDrawStates.OnDrawing;
            }
            else if (DrawState == eDrawStates.OnDrawing)
            {
                if (Owner == null)
                {
                    return;
                }

                var cur = new Point(e.GetPosition(Owner));
                if (_EllipseInRangePoints(cur))
                {
                    RenderEllipse.RadiusPoint = new Point(cur);
                    Ellipse.RadiusPoint = RenderEllipse.RadiusPoint;
                    DrawState = eDrawStates.End;
                }
            }

            InvalidateVisual();
        }

        protected override void Draw_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Previews the radius while drawing, ignoring points outside Bound or whose circle would
        /// not fit; Ellipse changes only on the finishing click.
        /// </summary>
        protected override void Draw_MouseMove(object sender, MouseEventArgs e)
        {
            if (DrawState == eDrawStates.OnDrawing)
            {
                var point = e.GetPosition(Owner);
                if (!Bound.Contains(point))
                {
                    return;
                }

                if (_EllipseInRangePoints(point))
                {
                    RenderEllipse.RadiusPoint = new Point(point);
                }
            }

            InvalidateVisual();
        }

        protected override void Draw_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
