/*
 * Drawable control for a polygon shape whose mouse hooks and drawing overrides are all empty, so
 * it renders only what the base class draws from the shape's geometry. The parameterless
 * constructor wraps a new PolygonShape.
 */
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Windows;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons
{
    public class PolygonShpaeControl : Next.Net.WPF.Controls.Shapes.DrawableShapeControl
    {
        // Mouse Hot Key Distance
        protected const int K_CLICK_BOUNDARY_OFFSET = 5;

        #region Constructor
        public PolygonShpaeControl(Next.Net.WPF.Controls.Shapes.PolygonShape polygonShape) : base(polygonShape)
        {
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {
            };
            this.PreviewMouseLeftButtonUp += (o, e) =>
            {
            };
            this.PreviewMouseMove += (o, e) =>
            {
            };
        }
        public PolygonShpaeControl() : this(new Next.Net.WPF.Controls.Shapes.PolygonShape())
        { }

        #endregion

        #region Methods

        /// <summary>
        /// True only when both axis differences are strictly under K_CLICK_BOUNDARY_OFFSET:
        /// (100,100) against (104,96) passes, but against (105,100) it fails.
        /// </summary>
        private bool _InRange(System.Windows.Point p1, System.Windows.Point p2)
        {
            return Math.Abs(p1.X - p2.X) < K_CLICK_BOUNDARY_OFFSET &&
                   Math.Abs(p1.Y - p2.Y) < K_CLICK_BOUNDARY_OFFSET;
        }

        #region Override Methods

        /// <summary>
        /// Adds nothing to the base rendering, so no anchor points are drawn.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        protected override void Draw_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected override void Draw_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected override void Draw_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        protected override void Draw_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        #endregion

        #endregion

    }
}
