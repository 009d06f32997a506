/*
 * Abstract WPF Shape that renders the Geometry of an IVisibleShape held in RenderShape and copies
 * that shape's stroke and fill onto itself whenever RenderShape changes. It also tracks an Owner
 * DrawingControl and derives a pixel Bound from the owner's background. It captures the mouse on a
 * left press and releases it on a left release or when a pressed move leaves the owner. Derived
 * controls add their own preview handlers after these, so for each event the capture logic here
 * runs first.
 */
using Next.Net.WPF.Controls;
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Next.Net.WPF.Controls.Shapes
{
    public abstract class VisibleShapeControl : System.Windows.Shapes.Shape
    {

        #region Shape Property
        /// <summary>
        /// There is no change callback, so assigning Shape alone alters neither rendering nor
        /// stroke and fill.
        /// </summary>
        public static readonly DependencyProperty ShapeProperty =
            DependencyProperty.Register(
                "Shape",
                typeof(IVisibleShape),
                typeof(VisibleShapeControl),
                new PropertyMetadata(null));

        public IVisibleShape Shape
        {
            get { return (IVisibleShape)GetValue(ShapeProperty); }
            set { SetValue(ShapeProperty, value); }
        }

        public static readonly DependencyProperty RenderShapeProperty =
            DependencyProperty.Register(
                "RenderShape",
                typeof(IVisibleShape),
                typeof(VisibleShapeControl),
                new PropertyMetadata(null, new PropertyChangedCallback(_VisibleShapeChangedCallback))
                );

        public IVisibleShape RenderShape
        {
            get { return (IVisibleShape)GetValue(RenderShapeProperty); }
            set { SetValue(RenderShapeProperty, value); }
        }

        private static void _VisibleShapeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as VisibleShapeControl;
            var shape = e.NewValue as IVisibleShape;

            // A null shape falls back to thickness 3 with black stroke and fill.
            control.StrokeThickness = shape == null ? 3 : shape.StrokeThickness;
            control.Stroke = shape == null ? Brushes.Black : shape.Stroke;
            control.Fill = shape == null ? Brushes.Black : shape.Fill;
        }
        #endregion

        #region Define Visible Shape
        /// <summary>
        /// Without a RenderShape the control draws an empty geometry.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                if (RenderShape != null)
                {
                    return RenderShape.Geometry;
                }
                return Geometry.Empty;

            }
        }
        #endregion

        #region DrawingControl Property : KEY!!
        public DrawingControl Owner { get; set; } = null;
        public Rect Bound
        {
            get
            {
                // A 640 by 480 background gives Rect(0,0,639,479); with no owner or background,
                // the zero-size rect at (-1,-1) contains only that point.
                Rect bound = new Rect(-1, -1, 0, 0);
                if (Owner != null &&
                    Owner.Background != null)
                {
                    bound = new Rect(0, 0, Owner.Background.Width - 1, Owner.Background.Height - 1);
                }

                return bound;
            }
        }
        #endregion

        #region Constructor
        protected VisibleShapeControl(IVisibleShape shape)
        {
            if (shape == null)
            {
                throw new ArgumentNullException("shape");
            }

            // Both properties start as the same instance, and setting RenderShape fires the
            // callback that applies its stroke and fill.
            Shape = shape;
            RenderShape = shape;

            // Redraws on hover changes so derived OnRender overrides can show or hide anchors.
            this.MouseEnter += (o, e) => this.InvalidateVisual();
            this.MouseLeave += (o, e) => this.InvalidateVisual();
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {

                if (Owner == null)
                {
                    return;
                }

                // Capture keeps move and up events coming while the pointer is dragged off the
                // shape.
                this.CaptureMouse();

            };
            this.PreviewMouseLeftButtonUp += (o, e) =>
            {
                if (Owner == null)
                {
                    return;
                }

                this.ReleaseMouseCapture();


            };
            this.PreviewMouseMove += (o, e) =>
            {
                if (Owner == null)
                {
                    return;
                }

                this.InvalidateVisual();

                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    Point p = e.GetPosition(Owner);
                    // Once the owner reports the point as outside, capture is dropped, so later
                    // events go to whatever is under the pointer.
                    if (DrawingControl._IsMouseMoveOutOfControl(Owner, p))
                    {
                        this.ReleaseMouseCapture();
                    }
                }
            };
        }
        #endregion

    }
}
