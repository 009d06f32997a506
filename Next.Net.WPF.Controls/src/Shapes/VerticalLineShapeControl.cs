/*
 * A control for a vertical line that spans the full height of its Owner. After BeginDraw, the
 * first left click places the line at the click's X and switches DrawState to End. After that,
 * pressing the button while over the line sets _isClipped, and dragging moves the line to the
 * mouse X, clamped to the owner's bounds. Releasing the button clears _isClipped. While hovered
 * after drawing, the line is drawn again in red. The shape is read from ShapeProperty, and the
 * Start and End dependency properties pass their new values on to it.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Next.Net.WPF.Controls.DrawingControls;

    public class VerticalLineShapeControl : DrawableShapeControl
    {
        #region constructor

        public VerticalLineShapeControl(VerticalLineShape verticalLine)
            : base(verticalLine)
        {
            // RenderShape is given the shape object that is stored under ShapeProperty.
            RenderShape = this.VerticalLineShape;

            PreviewMouseLeftButtonDown += (o, e) =>
            {
                // A drag can only start after drawing is finished and while the pointer is over
                // this control.
                if (DrawState == eDrawStates.End && IsMouseOver)
                {
                    _isClipped = true;
                }
            };

            PreviewMouseLeftButtonUp += (o, e) =>
            {
                if (DrawState == eDrawStates.End)
                {
                    _isClipped = false;
                }
            };

            PreviewMouseMove += (o, e) =>
            {
                if (DrawState == eDrawStates.End && e.LeftButton == MouseButtonState.Pressed && _isClipped)
                {
                    var mousePosition = e.GetPosition(Owner);

                    // Clamps the position to the owner's area. With a width of 400, X = -12
                    // becomes 0 and X = 450 becomes 400.
                    mousePosition.X = mousePosition.X < 0 ? 0 :
                                      mousePosition.X > Owner.ActualWidth ? Owner.ActualWidth : mousePosition.X;
                    mousePosition.Y = mousePosition.Y < 0 ? 0 :
                                      mousePosition.Y > Owner.ActualHeight ? Owner.ActualHeight : mousePosition.Y;

                    if (_isClipped)
                        _UpdateLine(mousePosition);
                }

                // Clears the drag whenever a move arrives with the button already up, which covers
                // a release that this control's button-up handler did not see.
                if (e.LeftButton == MouseButtonState.Released)
                    _isClipped = false;
            };
        }

        public VerticalLineShapeControl()
            : this(new VerticalLineShape())
        {
        }

        #endregion constructor

        #region private method

        // update line coordinates at the given mouse position
        private void _UpdateLine(System.Windows.Point mousePosition)
        {
            try
            {
                VerticalLineShape.Start = new Next.Net.WPF.Controls.DrawingControls.Point(mousePosition.X, 0);
                // The end sits at ActualHeight - 1, so with a height of 300 the line runs from (x,
                // 0) to (x, 299). With no Owner, both ends sit at y = 0.
                VerticalLineShape.End = new Next.Net.WPF.Controls.DrawingControls.Point(mousePosition.X, Owner == null ? 0 : Owner.ActualHeight - 1);

                // VerticalLine and VerticalLineShape both read the same ShapeProperty value, so
                // this sets the same object's ends a second time.
                VerticalLine.Start = new Next.Net.WPF.Controls.DrawingControls.Point(mousePosition.X, 0);
                VerticalLine.End = new Next.Net.WPF.Controls.DrawingControls.Point(mousePosition.X, Owner == null ? 0 : Owner.ActualHeight - 1);
            }
            catch (Exception) { }
        }

        #endregion private method

        #region override method

        // Re-define render rules
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The base content is rendered first, so the red highlight is drawn on top of it.
            base.OnRender(drawingContext);

            if (VerticalLine == null)
            {
                return;
            }

            // highlight the line when the mouse is over it after drawing is complete
            if (IsMouseOver && DrawState == eDrawStates.End)
            {
                // The highlight uses the shape's own stroke thickness and its current ends.
                drawingContext.DrawLine(new Pen(Brushes.Red, VerticalLineShape.StrokeThickness),
                    VerticalLineShape.Start, VerticalLineShape.End);
            }
        }

        protected override void Draw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the Begin state reacts. One click places the line and ends drawing, while the
            // handlers stay on Owner until EndDraw or MouseEventRelease.
            if (DrawState == eDrawStates.Begin)
            {
                _UpdateLine(e.GetPosition(Owner));
                DrawState = eDrawStates.End;
            }

            // Redraws on every click so the highlight state is refreshed.
            InvalidateVisual();
        }

        /// <summary>
        /// A vertical line needs no button-up, move or right-click handling while drawing, so these
        /// handlers are empty.
        /// </summary>
        protected override void Draw_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { }

        protected override void Draw_MouseMove(object sender, MouseEventArgs e) { }

        protected override void Draw_MouseRightButtonUp(object sender, MouseButtonEventArgs e) { }

        #endregion override method

        #region properties

        private bool _isClipped;

        public static VerticalLineShape GetVerticalLineProperty(DependencyObject obj)
        {
            // Reads ShapeProperty, not VerticalLineProperty, and casts its value to
            // VerticalLineShape.
            return (VerticalLineShape)obj.GetValue(ShapeProperty);
        }
        private static void SetVerticalLineProperty(DependencyObject obj, VerticalLineShape value)
        {
            obj.SetValue(ShapeProperty, value);
        }
        public static readonly DependencyProperty VerticalLineProperty = DependencyProperty.RegisterAttached("VerticalLine", typeof(VerticalLineShape), typeof(VerticalLineShapeControl), new PropertyMetadata(new VerticalLineShape()));

        public DrawingControls.Point Start
        {
            get
            {
                return (DrawingControls.Point)GetValue(StartProperty);
            }
            set { SetValue(StartProperty, value); }
        }
        /// <summary>
        /// The change callback forwards the new Start to the shape held in ShapeProperty.
        /// </summary>
        public static readonly DependencyProperty StartProperty = DependencyProperty.Register("Start", typeof(DrawingControls.Point), typeof(VerticalLineShapeControl), new PropertyMetadata(null, (o, e) => { GetVerticalLineProperty(o).Start = (DrawingControls.Point)e.NewValue; }));

        public DrawingControls.Point End
        {
            get
            {
                return (DrawingControls.Point)GetValue(EndProperty);
            }
            set { SetValue(EndProperty, value); }
        }
        /// <summary>
        /// The change callback forwards the new End to the same shape.
        /// </summary>
        public static readonly DependencyProperty EndProperty = DependencyProperty.Register("End", typeof(DrawingControls.Point), typeof(VerticalLineShapeControl), new PropertyMetadata(null, (o, e) => { GetVerticalLineProperty(o).End = (DrawingControls.Point)e.NewValue; }));

        private VerticalLineShape VerticalLine
        {
            get { return VerticalLineShapeControl.GetVerticalLineProperty(this); }
        }

        private VerticalLineShape VerticalLineShape
        {
            get { return VerticalLineShapeControl.GetVerticalLineProperty(this); }
        }

        #endregion properties
    }
}
