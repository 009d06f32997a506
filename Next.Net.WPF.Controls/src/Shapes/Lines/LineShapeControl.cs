/*
 * Interactive line control. The first left click sets Start and enters OnDrawing, moves drag End
 * within Bound, and the second click fixes End and enters End. After that, the constructor's
 * preview handlers let either endpoint within five pixels be grabbed and dragged, clamped to the
 * owner's area, and copied back into the line when the button comes up. Point here is the alias
 * for the DrawingControls Point type, and Line and RenderLineShape both resolve to the shape in
 * the base ShapeProperty.
 */
using Next.Net.WPF.Controls.DrawingControls;
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Point = Next.Net.WPF.Controls.DrawingControls.Point;

namespace Next.Net.WPF.Controls.Shapes.Lines
{
    public class LineShapeControl : DrawableShapeControl
    {
        // Mouse Hot Key Distance
        protected const int K_CLICK_BOUNDARY_OFFSET = 5;

        #region Line Dependency Property

        /// <summary>
        /// Registered with its own LineShape default, but the helpers below read and write
        /// VisibleShapeControl.ShapeProperty instead.
        /// </summary>
        public static readonly DependencyProperty LineProperty =
            DependencyProperty.RegisterAttached(
                "Line",
                typeof(LineShape),
                typeof(LineShapeControl),
                new PropertyMetadata(new LineShape()));

        public static LineShape GetLineProperty(DependencyObject obj)
        {

            // The cast throws if ShapeProperty holds anything other than a LineShape.
            return (LineShape)obj.GetValue(VisibleShapeControl.ShapeProperty);
        }

        static void SetLineProperty(DependencyObject obj, LineShape value)
        {
            obj.SetValue(VisibleShapeControl.ShapeProperty, value);
        }

        /// <summary>
        /// A change of Start is forwarded to the Start of the control's line shape.
        /// </summary>
        public static readonly DependencyProperty StartProperty =
            DependencyProperty.Register(
                "Start",
                typeof(Point),
                typeof(LineShapeControl),
                new PropertyMetadata(
                     null, new PropertyChangedCallback(
                         (DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                         {
                             var line = GetLineProperty(o);
                             line.Start = (Point)e.NewValue;
                         }
                         ))
                );

        public Point Start
        {
            get { return (Point)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        /// <summary>
        /// Same forwarding for End.
        /// </summary>
        public static readonly DependencyProperty EndProperty =
            DependencyProperty.Register(
                "End",
                typeof(Point),
                typeof(LineShapeControl),
                new PropertyMetadata(
                     null, new PropertyChangedCallback(
                         (DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                         {
                             var line = GetLineProperty(o);
                             line.End = (Point)e.NewValue;
                         }
                         ))
                );

        public Point End
        {
            get { return (Point)GetValue(EndProperty); }
            set { SetValue(EndProperty, value); }
        }


        #endregion

        #region Property

        /// <summary>
        /// Line and RenderLineShape both return GetLineProperty(this), so while ShapeProperty is
        /// unchanged they are one instance.
        /// </summary>
        private LineShape Line
        {
            get
            {
                return GetLineProperty(this);
            }
        }
        private LineShape RenderLineShape
        {
            get
            {
                return GetLineProperty(this);
            }
        }

        #endregion

        #region Fields
        private bool _isStartClipped = false;
        private bool _isEndClipped = false;
        #endregion

        #region Constructor
        public LineShapeControl(LineShape line) : base(line)
        {
            // Makes the base DefiningGeometry draw from the shape held in ShapeProperty.
            RenderShape = RenderLineShape;

            // Start is tested before End, so it wins when both endpoints lie within range.
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {
                if (DrawState == eDrawStates.End)
                {
                    System.Windows.Point p = e.GetPosition(Owner);
                    if (_InRange(p, Line.Start))
                    {
                        _isStartClipped = true;

                    }
                    else if (_InRange(p, Line.End))
                    {
                        _isEndClipped = true;

                    }
                }
            };
            this.PreviewMouseLeftButtonUp += (o, e) =>
            {
                if (DrawState == eDrawStates.End)
                {
                    // Clearing the flags ends a drag, and the copy re-assigns both endpoints on
                    // Line.
                    _isStartClipped = _isEndClipped = false;
                    Line.Start = RenderLineShape.Start;
                    Line.End = RenderLineShape.End;
                }


            };
            this.PreviewMouseMove += (o, e) =>
            {
                if (DrawState == eDrawStates.End &&
                    e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // 정상 범위 내로 좌표 보정
                    System.Windows.Point p = e.GetPosition(Owner);
                    // Clamp example: with ActualWidth 500, an X of 520 becomes 499 and an X of -3
                    // becomes 0; Y is clamped the same way against ActualHeight.
                    double maxX = Owner.ActualWidth - 1;
                    double maxY = Owner.ActualHeight - 1;

                    p.X = p.X < 0 ? 0 : (p.X > maxX ? maxX : p.X);
                    p.Y = p.Y < 0 ? 0 : (p.Y > maxY ? maxY : p.Y);

                    if (_isStartClipped)
                    {
                        // Unlike the rectangle control, moving Start does not re-assign End.
                        RenderLineShape.Start = new Point(p);
                    }
                    else if (_isEndClipped)
                    {
                        RenderLineShape.End = new Point(p);
                    }
                }
                else if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
                {
                    // Resets the flags when a move arrives with the button already released,
                    // covering a release the up handler above never saw.
                    _isStartClipped = _isEndClipped = false;
                }
            };
        }
        public LineShapeControl() : this(new LineShape())
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Both axis differences must be under 5: (0,0) is in range of (4,-4) but not of (5,0).
        /// </summary>
        private bool _InRange(System.Windows.Point p1, System.Windows.Point p2)
        {
            return Math.Abs(p1.X - p2.X) < K_CLICK_BOUNDARY_OFFSET &&
                   Math.Abs(p1.Y - p2.Y) < K_CLICK_BOUNDARY_OFFSET;
        }

        #region Override Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);


            // Guards on Line, while the anchors read RenderLineShape; both come from
            // ShapeProperty.
            if (Line == null)
            {
                return;
            }

            // Red anchor dots of radius 3 at both endpoints, shown only while hovering a finished
            // line.
            if (this.IsMouseOver &&
                DrawState == eDrawStates.End)
            {
                // Draw Start Anchor Point
                drawingContext.DrawEllipse(Brushes.Red,
                                            new Pen(Brushes.Red, 3),
                                            RenderLineShape.Start,
                                            3,
                                            3);

                // Draw End Anchor Point
                drawingContext.DrawEllipse(Brushes.Red,
                                            new Pen(Brushes.Red, 3),
                                            RenderLineShape.End,
                                            3,
                                            3);
            }
        }

        /// <summary>
        /// A Begin click sets only Start, so End keeps its earlier value until the first move in
        /// OnDrawing. An OnDrawing click fixes End and sets DrawState to End. Clicks at (10,10) and
        /// (90,40) leave a line from (10,10) to (90,40) on both Line and RenderLineShape.
        /// </summary>
        protected override void Draw_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (DrawState == eDrawStates.Begin)
            {
                RenderLineShape.Start = new Point(e.GetPosition(Owner));
                Line.Start = RenderLineShape.Start;
                DrawState = eDrawStates.OnDrawing;
            }
            else if (DrawState == eDrawStates.OnDrawing)
            {
                RenderLineShape.End = new Point(e.GetPosition(Owner));
                Line.End = RenderLineShape.End;
                DrawState = eDrawStates.End;
            }
            this.InvalidateVisual();
        }

        protected override void Draw_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// During OnDrawing the end point follows the pointer only while Bound contains it. Points
        /// outside return early without redrawing, and with no owner background Bound holds just
        /// (-1,-1), so nothing follows the pointer.
        /// </summary>
        protected override void Draw_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (DrawState == eDrawStates.OnDrawing)
            {
                System.Windows.Point p = e.GetPosition(Owner);
                if (!Bound.Contains(p))
                {
                    return;
                }

                RenderLineShape.End = new Point(p);
            }
            this.InvalidateVisual();
        }

        protected override void Draw_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        #endregion

        #endregion


    }
}
