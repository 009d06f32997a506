/*
 * Base class for shape controls that the user draws with the mouse on their Owner. BeginDraw puts
 * the control into a begin state, hooks four mouse handlers onto Owner and starts the owner's
 * drawing-end timer. EndDraw sets the end state and unhooks the handlers, and MouseEventRelease
 * only unhooks them. Subclasses supply the handlers. TriangleShapeControl uses its own TBegin and
 * TEnd states in place of Begin and End.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System.Windows.Input;

    public abstract class DrawableShapeControl : VisibleShapeControl
    {
        /// <summary>
        /// Starts at End, so the control is not in drawing mode until BeginDraw runs.
        /// </summary>
        protected internal eDrawStates DrawState { get; set; } = eDrawStates.End;

        protected DrawableShapeControl(IVisibleShape shape)
            : base(shape)
        {

        }

        #region methods begin end draw

        internal void BeginDraw()
        {
            // With no Owner, BeginDraw does nothing: the state stays as it was and no handler is
            // attached.
            if (Owner != null)
            {
                if (this is Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons.TriangleShapeControl)
                {
                    DrawState = eDrawStates.TBegin;
                }
                else
                {
                    DrawState = eDrawStates.Begin;
                }

                Owner.MouseLeftButtonDown += Draw_MouseLeftButtonDown;
                Owner.MouseLeftButtonUp += Draw_MouseLeftButtonUp;
                Owner.MouseMove += Draw_MouseMove;
                Owner.MouseRightButtonUp += Draw_MouseRightButtonUp;

                // The timer is only started here. Neither EndDraw nor MouseEventRelease stops it.
                Owner._drawingEndCheckTimer.Start();
            }
        }

        internal void EndDraw()
        {
            if (this is Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons.TriangleShapeControl)
            {
                DrawState = eDrawStates.TEnd;
            }
            else
            {
                DrawState = eDrawStates.End;
            }
            // Unlike BeginDraw, EndDraw does not check Owner before unhooking.
            Owner.MouseLeftButtonDown -= Draw_MouseLeftButtonDown;
            Owner.MouseLeftButtonUp -= Draw_MouseLeftButtonUp;
            Owner.MouseMove -= Draw_MouseMove;
            Owner.MouseRightButtonUp -= Draw_MouseRightButtonUp;
        }

        /// <summary>
        /// Detaches the handlers but leaves DrawState as it is.
        /// </summary>
        public void MouseEventRelease()
        {
            Owner.MouseLeftButtonDown -= Draw_MouseLeftButtonDown;
            Owner.MouseLeftButtonUp -= Draw_MouseLeftButtonUp;
            Owner.MouseMove -= Draw_MouseMove;
            Owner.MouseRightButtonUp -= Draw_MouseRightButtonUp;
        }

        #endregion methods begin end draw

        #region methods event handling begin


        /// <summary>
        /// These handlers are attached to Owner, so sender is the owner control and not this shape
        /// control.
        /// </summary>
        protected abstract void Draw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e);

        protected abstract void Draw_MouseLeftButtonUp(object sender, MouseButtonEventArgs e);

        protected abstract void Draw_MouseMove(object sender, MouseEventArgs e);

        protected abstract void Draw_MouseRightButtonUp(object sender, MouseButtonEventArgs e);


        #endregion methods event handling end

    }
}
