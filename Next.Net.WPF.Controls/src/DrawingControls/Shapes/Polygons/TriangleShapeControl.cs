/*
 * Interactive triangle control. Three left clicks place the vertices, each moving DrawState from
 * TBegin through TSec and TThir to TEnd, while mouse moves keep a trailing preview vertex for the
 * next click. Once in TEnd, the preview handlers added in the constructor let the user grab a
 * vertex within five pixels, drag it inside the owner's area and rebuild the geometry on each
 * move. The triangle it works on is whatever sits in the base ShapeProperty, and OnRender adds red
 * anchor dots while the pointer hovers over a finished triangle.
 */
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons
{
    public class TriangleShapeControl : Next.Net.WPF.Controls.Shapes.DrawableShapeControl
    {
        // Mouse Hot Key Distance
        protected const int K_CLICK_BOUNDARY_OFFSET = 5;

        #region Triangle Dependency Property

        /// <summary>
        /// Registered with its own TriangleShape default, but the Get/Set helpers below read and
        /// write VisibleShapeControl.ShapeProperty rather than this property.
        /// </summary>
        public static readonly DependencyProperty TriangleProperty =
            DependencyProperty.RegisterAttached(
                "Triangle",
                typeof(TriangleShape),
                typeof(TriangleShapeControl),
                new PropertyMetadata(new TriangleShape()));

        public static TriangleShape GetTriangleProperty(DependencyObject obj)
        {

            // The cast throws if ShapeProperty holds a shape that is not a TriangleShape.
            return (TriangleShape)obj.GetValue(Next.Net.WPF.Controls.Shapes.VisibleShapeControl.ShapeProperty);
        }

        static void SetTriangleProperty(DependencyObject obj, TriangleShape value)
        {
            obj.SetValue(Next.Net.WPF.Controls.Shapes.VisibleShapeControl.ShapeProperty, value);
        }


        #endregion

        #region Property

        private TriangleShape Triangle
        {
            get
            {
                return GetTriangleProperty(this);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Grab flags for vertices 0, 1 and 2. The down handler's else-if chain sets at most one,
        /// and the lowest index wins when several vertices lie within range.
        /// </summary>
        private bool _isFirstClipped = false;
        private bool _isSecondClipped = false;
        private bool _isThirdClipped = false;
        #endregion

        #region Constructor
        public TriangleShapeControl(TriangleShape triangleShape) : base(triangleShape)
        {
            this.PreviewMouseLeftButtonDown += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TEnd)
                {
                    System.Windows.Point p = e.GetPosition(Owner);
                    // Indexes 0 to 2 exist here because reaching TEnd required the third vertex to
                    // be added.
                    if (_InRange(p, Triangle.Points[0]))
                    {
                        _isFirstClipped = true;

                    }
                    else if (_InRange(p, Triangle.Points[1]))
                    {
                        _isSecondClipped = true;

                    }
                    else if (_InRange(p, Triangle.Points[2]))
                    {
                        _isThirdClipped = true;

                    }
                }
            };
            this.PreviewMouseLeftButtonUp += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TEnd)
                {
                    // Ends any vertex drag; the moved position is already stored in Points, so
                    // nothing needs copying back.
                    _isFirstClipped = _isSecondClipped = _isThirdClipped = false;
                }


            };
            this.PreviewMouseMove += (o, e) =>
            {
                if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TEnd &&
                    e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // 정상 범위 내로 좌표 보정
                    System.Windows.Point p = e.GetPosition(Owner);
                    // Clamp to the owner's pixel area: with ActualWidth 400, an X of 430 becomes
                    // 399 and an X of -7 becomes 0.
                    double maxX = Owner.ActualWidth - 1;
                    double maxY = Owner.ActualHeight - 1;

                    p.X = p.X < 0 ? 0 : (p.X > maxX ? maxX : p.X);
                    p.Y = p.Y < 0 ? 0 : (p.Y > maxY ? maxY : p.Y);

                    if (_isFirstClipped)
                    {
                        // Writing through the collection indexer does not run the Points setter,
                        // so the geometry is rebuilt explicitly below.
                        Triangle.Points[0] = new Point(p);
                        
                    }
                    else if (_isSecondClipped)
                    {
                        Triangle.Points[1] = new Point(p);
                        
                    }
                    else if (_isThirdClipped)
                    {
                        Triangle.Points[2] = new Point(p);
                        
                    }


                    // Runs on every pressed move in TEnd, even when no vertex is grabbed.
                    Triangle.DrawGeometry();
                }
                // 강제 초기화 for Debug
                else if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
                {
                    // Clears stale grab flags when a release was never seen by the up handler, so
                    // the next press starts clean.
                    _isFirstClipped = _isSecondClipped = _isThirdClipped = false;
                }
                
            };
        }
        public TriangleShapeControl() : this(new TriangleShape())
        { }

        #endregion

        #region Methods

        private bool _InRange(System.Windows.Point p1, System.Windows.Point p2)
        {
            return Math.Abs(p1.X - p2.X) < K_CLICK_BOUNDARY_OFFSET &&
                   Math.Abs(p1.Y - p2.Y) < K_CLICK_BOUNDARY_OFFSET;
        }

        #region Override Methods

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Triangle == null)
            {
                return;
            }

            // Anchors appear only while hovering a finished triangle: each is a red dot of radius
            // 3 outlined by a 3-wide red pen.
            if (this.IsMouseOver &&
                DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TEnd)
            {
                // Draw Anchor Points
                foreach (Point p in Triangle.Points)
                {
                    drawingContext.DrawEllipse(System.Windows.Media.Brushes.Red,
                                            new System.Windows.Media.Pen(System.Windows.Media.Brushes.Red, 3),
                                            p,
                                            3,
                                            3);
                }

            }
        }

        /// <summary>
        /// Click-driven state machine that places the vertices. Trace: a click at (10,10) in TBegin
        /// gives [(10,10)] and TSec; a move adds preview (50,10); a click at (60,10) removes that
        /// preview and adds (60,10), giving TThir; a move adds preview (30,40); a click at (35,45)
        /// swaps it for (35,45), sets TEnd and builds the geometry.
        /// </summary>
        protected override void Draw_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TBegin)
            {
                if (Triangle.Points == null)
                    Triangle.Points = new ObservableCollection<Point>();
                Triangle.Points.Add(new Point(e.GetPosition(Owner)));
                DrawState = Next.Net.WPF.Controls.Shapes.eDrawStates.TSec;
            }
            else if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TSec)
            {
                // A count of 2 means Draw_MouseMove already appended a preview second vertex,
                // which the clicked point replaces.
                if (Triangle.Points.Count == 2)
                {
                    Triangle.Points.RemoveAt(1);
                }
                Triangle.Points.Add(new Point(e.GetPosition(Owner)));
                DrawState = Next.Net.WPF.Controls.Shapes.eDrawStates.TThir;
            }
            else if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TThir)
            {
                DrawState = Next.Net.WPF.Controls.Shapes.eDrawStates.TEnd;
                if (Triangle.Points.Count == 3)
                {
                    Triangle.Points.RemoveAt(2);
                }
                Triangle.Points.Add(new Point(e.GetPosition(Owner)));

                // Geometry is built only here, once the third vertex is fixed; preview moves never
                // rebuild it.
                if (Triangle.Points.Count == 3)
                {
                    Triangle.DrawGeometry();
                }
            }



            this.InvalidateVisual();
        }

        protected override void Draw_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the pending vertex under the pointer: it appends that vertex on the first move
        /// after a click, then overwrites the same index. It relies on Points having been created
        /// by the TBegin click.
        /// </summary>
        protected override void Draw_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TSec)
            {
                if (Triangle.Points.Count == 1)
                {
                    Triangle.Points.Add(new Point(e.GetPosition(Owner)));
                }
                else
                {
                    Triangle.Points[1] = new Point(e.GetPosition(Owner));
                }
            }
            else if(DrawState == Next.Net.WPF.Controls.Shapes.eDrawStates.TThir)
            {
                if (Triangle.Points.Count == 2)
                {
                    Triangle.Points.Add(new Point(e.GetPosition(Owner)));
                }
                else
                {
                    Triangle.Points[2] = new Point(e.GetPosition(Owner));
                }
            }


        }

        protected override void Draw_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        #endregion

        #endregion


    }
}
