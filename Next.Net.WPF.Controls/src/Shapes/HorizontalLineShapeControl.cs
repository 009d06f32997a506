/*
 * Lets the user place a horizontal line across an owner element with one click and then drag it up
 * and down. In the Begin state, the first left click sets the line at the click's Y and switches
 * to End. After that, pressing the left button on the control and moving with it held moves the
 * line, clamped to the owner's area. Start and End dependency properties pass new points to the
 * shape, and OnRender draws the line in red while the pointer is over it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrawPoint = Next.Net.WPF.Controls.DrawingControls.Point;

namespace Next.Net.WPF.Controls.Shapes
{
    public class HorizontalLineShapeControl : DrawableShapeControl
    {
        #region fields
        private bool _isClipped = false; //true while the line is being dragged with the mouse
        #endregion
        #region dependency properties

        public static readonly DependencyProperty HorizontalLineProperty =
          DependencyProperty.RegisterAttached("HorizontalLine", typeof(HorizontalLineShape), typeof(HorizontalLineShapeControl), new PropertyMetadata(new HorizontalLineShape()));

        /// <summary>
        /// The change callback copies each new Start onto the shape stored in ShapeProperty, so
        /// bindings move the drawn line; EndProperty does the same for End.
        /// </summary>
        public static readonly DependencyProperty StartProperty =
            DependencyProperty.Register("Start", typeof(DrawPoint), typeof(HorizontalLineShapeControl), new PropertyMetadata(null, (o, e) => { GetHorizontalLineProperty(o).Start = (DrawPoint)e.NewValue; }));

        public static readonly DependencyProperty EndProperty =
            DependencyProperty.Register("End", typeof(DrawPoint), typeof(HorizontalLineShapeControl), new PropertyMetadata(null, (o, e) => { GetHorizontalLineProperty(o).End = (DrawPoint)e.NewValue; }));

        /// <summary>
        /// Casts the value held in ShapeProperty to HorizontalLineShape; the cast throws if that
        /// value is another shape type.
        /// </summary>
        public static HorizontalLineShape GetHorizontalLineProperty(DependencyObject obj)
        {
            return (HorizontalLineShape)obj.GetValue(ShapeProperty);
        }

        private static void SetHorizontalLineProperty(DependencyObject obj, HorizontalLineShape value)
        {
            obj.SetValue(ShapeProperty, value);
        }

        #endregion
        #region properties

        public DrawPoint Start
        {
            get
            {
                return (DrawPoint)GetValue(StartProperty);
            }
            set
            {
                SetValue(StartProperty, value);
            }
        }

        public DrawPoint End
        {
            get
            {
                return (DrawPoint)GetValue(EndProperty);
            }
            set
            {
                SetValue(EndProperty, value);
            }
        }
        #endregion
        #region private properties

        /// <summary>
        /// The HorizontalLineShape attached to this control.
        /// </summary>
        private HorizontalLineShape HorizontalLine
        {
            get
            {
                return GetHorizontalLineProperty(this);
            }
        }

        /// <summary>
        /// The HorizontalLineShape used for rendering.
        /// </summary>
        private HorizontalLineShape RenderHorizontalLineShape
        {
            get
            {
                return GetHorizontalLineProperty(this);
            }
        }

        #endregion
        #region constructor and private method

        /// <summary>
        /// Creates the control for the given line and sets up dragging it with the mouse.
        /// </summary>
        public HorizontalLineShapeControl(HorizontalLineShape horizontalLine)
            : base(horizontalLine)
        {
            // Both private properties read the same ShapeProperty value, so rendering and editing
            // work on one shape instance.
            RenderShape = RenderHorizontalLineShape;

            // A drag can start only once the line has been placed (End state) and the press lands
            // on this control.
            PreviewMouseLeftButtonDown += (o, e) =>
            {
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
                    Point mousePos = e.GetPosition(Owner);

                    // The position is taken relative to Owner and clamped into its area; with
                    // ActualHeight 300, Y = 320 becomes 300 and Y = -5 becomes 0.
                    mousePos.X = mousePos.X < 0 ? 0 : mousePos.X > Owner.ActualWidth ? Owner.ActualWidth : mousePos.X;
                    mousePos.Y = mousePos.Y < 0 ? 0 : mousePos.Y > Owner.ActualHeight ? Owner.ActualHeight : mousePos.Y;
                    if (_isClipped)
                    {
                        _UpdateLine(mousePos);
                    }
                }
                // Clears the drag flag whenever a move arrives with the button already up, which
                // covers a release the button-up handler did not see.
                if (e.LeftButton == MouseButtonState.Released)
                {
                    _isClipped = false;
                }
            };
        }

        /// <summary>
        /// Moves the line to the given height, spanning the full width of the owner.
        /// </summary>
        /// <param name="position">Point whose Y value sets the line position.</param>
        private void _UpdateLine(Point position)
        {
            // The line always spans the owner's width: with ActualWidth 400 and Y 120 it runs from
            // (0,120) to (399,120), and without an owner both ends sit at X 0. Any exception is
            // swallowed, so a failed update does not end the drag.
            try
            {
                RenderHorizontalLineShape.Start = new DrawPoint(0, position.Y);
                RenderHorizontalLineShape.End = new DrawPoint(Owner == null ? 0 : Owner.ActualWidth - 1, position.Y);
                HorizontalLine.Start = RenderHorizontalLineShape.Start;
                HorizontalLine.End = RenderHorizontalLineShape.End;
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region override method

        protected override void OnRender(DrawingContext drawingContext)
        {

            base.OnRender(drawingContext);
            if (RenderHorizontalLineShape == null)
            {
                return;
            }

            // The red line is drawn only when the pointer is over the placed line, and it uses the
            // shape's own stroke thickness.
            if (IsMouseOver)
            {
                if (DrawState == eDrawStates.End)
                {
                    drawingContext.DrawLine(new Pen(Brushes.Red, RenderHorizontalLineShape.StrokeThickness), RenderHorizontalLineShape.Start, RenderHorizontalLineShape.End);
                }
            }
        }

        protected override void Draw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click while drawing fixes the line at the click's Y and switches to End;
            // after that, only the drag handlers move it.
            if (DrawState == eDrawStates.Begin)
            {
                _UpdateLine(e.GetPosition(Owner));
                DrawState = eDrawStates.End;
            }
            InvalidateVisual();
        }

        /// <summary>
        /// Release, move and right-button-up do nothing while drawing, because a single click
        /// places the line.
        /// </summary>
        protected override void Draw_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        protected override void Draw_MouseMove(object sender, MouseEventArgs e)
        {

        }

        protected override void Draw_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

        } 

        #endregion
    }

}
