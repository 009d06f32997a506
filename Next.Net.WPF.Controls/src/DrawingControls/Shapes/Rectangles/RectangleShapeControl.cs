/*
 * Interactive rectangle control drawn with two left clicks. The first click fixes the start corner
 * and enters OnDrawing, mouse moves stretch the end corner within Bound, and the second click
 * fixes it and enters End. In End, the constructor's preview handlers let a corner within five
 * pixels be grabbed and dragged, clamped to the owner's area. Rectangle and RenderRectangle both
 * resolve to the shape in the base ShapeProperty, so edits through either reach the same object,
 * and the Start and End dependency properties push values into that shape too.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles
{
    public class RectangleShapeControl : Next.Net.WPF.Controls.Shapes.DrawableShapeControl
    {
        // Mouse Hot Key Distance
        protected const int K_CLICK_BOUNDARY_OFFSET = 5;

        #region Rectangle Dependency Property

        /// <summary>
        /// Registered with its own RectangleShape default, but the Get/Set helpers below go through
        /// VisibleShapeControl.ShapeProperty instead.
        /// </summary>
        public static readonly DependencyProperty RectProperty =
            DependencyProperty.RegisterAttached(
                "Rect",
                typeof(RectangleShape),
                typeof(RectangleShapeControl),
                new PropertyMetadata(new RectangleShape()));

        public static RectangleShape GetRectProperty(DependencyObject obj)
        {

            // The cast throws if ShapeProperty holds something other than a RectangleShape.
            return (RectangleShape)obj.GetValue(Next.Net.WPF.Controls.Shapes.VisibleShapeControl.ShapeProperty);
        }

        static void SetRectProperty(DependencyObject obj, RectangleShape value)
        {
            obj.SetValue(Next.Net.WPF.Controls.Shapes.VisibleShapeControl.ShapeProperty, value);
        }

        /// <summary>
        /// Each change of Start looks up the control's rectangle shape and assigns its StartPoint,
        /// which rebuilds that shape's geometry.
        /// </summary>
        public static readonly DependencyProperty StartProperty =
            DependencyProperty.Register(
                "Start",
                typeof(Point),
                typeof(RectangleShapeControl),
                new PropertyMetadata(
                     null, new PropertyChangedCallback(
                         (DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                         {
                             var rect = GetRectProperty(o);
                             rect.StartPoint = (Point)e.NewValue;
                         }
                         ))
                );

        public Point Start
        {
            get { return (Point)GetValue(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        /// <summary>
        /// Mirrors Start for the end corner.
        /// </summary>
        public static readonly DependencyProperty EndProperty =
            DependencyProperty.Register(
                "End",
                typeof(Point),
                typeof(RectangleShapeControl),
                new PropertyMetadata(
                     null, new PropertyChangedCallback(
                         (DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                         {
                             var rect = GetRectProperty(o);
                             rect.EndPoint = (Point)e.NewValue;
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
        /// Rectangle and RenderRectangle both return GetRectProperty(this), so while ShapeProperty
        /// is unchanged they are the same instance.
        /// </summary>
        private RectangleShape Rectangle
        {
            get
            {
                return GetRectProperty(this);
            }
        }
        private RectangleShape RenderRectangle
        {
            get
            {
                return GetRectProperty(this);
            }
        }

        #endregion

        #region Fields
        private bool _isStartClipped = false;
        private bool _isEndClipped = false;
        #endregion

        #region Constructor
        public RectangleShapeControl(RectangleShape rectangle) : base(rectangle)
        {
            // Points RenderShape, and with it DefiningGeometry, at the shape held in
            // ShapeProperty.
            RenderShape = RenderRectangle;

            // Tests the start corner before the end corner, so the start wins when both lie within
            // range; a click away from both grabs nothing.
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.End)
                {
                    System.Windows.Point p = e.GetPosition(Owner);
                    if (_InRange(p, Rectangle.StartPoint))
                    {
                        _isStartClipped = true;

                    }
                    else if (_InRange(p, Rectangle.EndPoint))
                    {
                        _isEndClipped = true;

                    }
                }
            };
            this.PreviewMouseLeftButtonUp += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.End)
                {
                    // Ends the drag and re-assigns both corners to Rectangle, which re-runs the
                    // setters, rebuilding geometry and raising their change notices.
                    _isStartClipped = _isEndClipped = false;
                    Rectangle.StartPoint = RenderRectangle.StartPoint;
                    Rectangle.EndPoint = RenderRectangle.EndPoint;
                }


            };
            this.PreviewMouseMove += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.End &&
                    e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // 정상 범위 내로 좌표 보정
                    System.Windows.Point p = e.GetPosition(Owner);
                    // Clamp example: with ActualHeight 200, a Y of 250 becomes 199; negative
                    // coordinates become 0.
                    double maxX = Owner.ActualWidth-1;
                    double maxY = Owner.ActualHeight-1;

                    p.X = p.X < 0 ? 0 : (p.X > maxX ? maxX : p.X);
                    p.Y = p.Y < 0 ? 0 : (p.Y > maxY ? maxY : p.Y);

                    if (_isStartClipped)
                    {
                        RenderRectangle.StartPoint = new Point(p);
                        // Re-assigning EndPoint to itself runs its setter once more, rebuilding
                        // the geometry from the new start and raising an EndPoint change.
                        RenderRectangle.EndPoint = RenderRectangle.EndPoint;
                    }
                    else if (_isEndClipped)
                    {
                        RenderRectangle.EndPoint = new Point(p);
                    }
                }
                // 강제 초기화 for Debug
                else if(e.LeftButton == System.Windows.Input.MouseButtonState.Released)
                {
                    // Clears stale grab flags when the button is up but the up handler did not
                    // run, so the next press starts clean.
                    _isStartClipped = _isEndClipped = false;
                }
            };
        }
        public RectangleShapeControl():this(new RectangleShape())
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Same strict five-pixel box test as the other controls: (10,10) is in range of (14,14)
        /// but not of (15,10).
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


            if (RenderRectangle == null)
            {
                return;
            }

            // Anchors show only while hovering a finished rectangle: red dots of radius 3 at the
            // two stored corners.
            if (this.IsMouseOver &&
                DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.End)
            {
                // Draw Start Anchor Point
                drawingContext.DrawEllipse(Brushes.Red,
                                            new Pen(Brushes.Red, 3),
                                            RenderRectangle.StartPoint,
                                            3,
                                            3);

                // Draw End Anchor Point
                drawingContext.DrawEllipse(Brushes.Red,
                                            new Pen(Brushes.Red, 3),
                                            RenderRectangle.EndPoint,
                                            3,
                                            3);
            }
        }

        

        /// <summary>
        /// A Begin click gives start and end the same click point, so the rectangle starts at zero
        /// size; an OnDrawing click fixes the end and sets DrawState to End. Clicks at (20,30) then
        /// (120,90) give a 100 by 60 rectangle at (20,30). Clicks in End move no corner here.
        /// </summary>
        protected override void Draw_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.Begin)
            {
                RenderRectangle.StartPoint = new Point(e.GetPosition(Owner));
                Rectangle.StartPoint = RenderRectangle.StartPoint;

                RenderRectangle.EndPoint = new Point(e.GetPosition(Owner));
                DrawState = Next.Net.WPF.Controls.Shapes.eDrawStates.OnDrawing;
            }
            else if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.OnDrawing)
            {
                RenderRectangle.EndPoint = new Point(e.GetPosition(Owner));
                Rectangle.EndPoint = RenderRectangle.EndPoint;
                DrawState = Next.Net.WPF.Controls.Shapes.eDrawStates.End;
            }
            this.InvalidateVisual();
        }

        protected override void Draw_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// During OnDrawing the end corner follows the pointer only inside Bound. A point outside,
        /// such as (700,50) when Bound ends at 639, returns before InvalidateVisual and keeps the
        /// last corner that was in bounds. Without an owner background, Bound contains only
        /// (-1,-1), so moves are ignored.
        /// </summary>
        protected override void Draw_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.OnDrawing)
            {
                System.Windows.Point p = e.GetPosition(Owner);
                if (!Bound.Contains(p))
                {
                    return;
                }

                RenderRectangle.EndPoint = new Point(p);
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
