using Next.Net.WPF.Controls.Converters;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Next.Net.WPF.Controls.Viewers
{
    /// <summary>
    /// Control that shows a Surface as a rotatable, zoomable 3D mesh.
    /// </summary>
    public class _Viewer3D : Control
    {
        #region Fields and rotation properties

        private bool _isMouseLeftDown = false;
        /// <summary>
        /// Holds the press point minus the accumulated drag. As a result, position - _lastPosition
        /// is the total drag across all presses.
        /// </summary>
        private Point _lastPosition;
        private Point _totalPosition;
        private Border _contentBorder;
        private Viewport3D _viewport3D;
        private PerspectiveCamera _camera;
        private RotateTransform3D _cameraRotateTransformX;
        private AxisAngleRotation3D _axisAngleRotation3D;
        private ScaleTransform3D _cameraScaleTransform;
        private ModelVisual3D _mainModelVisual3D;
        private AmbientLight _mainAmbientLight;
        private DirectionalLight _mainDirectionLight;
        private GeometryModel3D _mainGeometryModel3D;
        private DiffuseMaterial _frontMaterial = new DiffuseMaterial(Brushes.Orange);
        private DiffuseMaterial _backMaterial = new DiffuseMaterial(Brushes.Orange);

        /// <summary>
        /// Rotation angle of the view, in degrees.
        /// </summary>
        public double Rotation
        {
            get
            {
                return _axisAngleRotation3D.Angle;
            }
            set
            {
                _axisAngleRotation3D.Angle = value;
            }
        }

        /// <summary>
        /// Axis of the view rotation.
        /// </summary>
        public Vector3D AxisVector
        {
            get
            {
                return _axisAngleRotation3D.Axis;
            }
            set
            {
                _axisAngleRotation3D.Axis = value;
            }
        }

        #endregion

        #region Surface dependency property and implementation

        public static readonly DependencyProperty SurfaceProperty = DependencyProperty.Register("Surface", typeof(Surface), typeof(_Viewer3D), new PropertyMetadata(null, (o, e) => { (o as _Viewer3D).Surface = e.NewValue as Surface; }));

        #region Surface and mesh fields

        private Dictionary<Point3D, int> _pointHash;
        /// <summary>
        /// The surface being displayed.
        /// </summary>
        private Surface _surface;

        #endregion

        #region Mouse handlers

        /// <summary>
        /// Starts rotating when the left mouse button is pressed on the viewport.
        /// </summary>
        private void Viewport_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With a total of (30,0), a press at (100,50) stores (70,50). A move to (110,50) then
            // gives delta (40,0).
            _isMouseLeftDown = true;
            _lastPosition = e.GetPosition(_viewport3D);
            _lastPosition.Offset(-_totalPosition.X, -_totalPosition.Y);
        }

        /// <summary>
        /// Stops rotating and keeps the total offset when the left mouse button is released.
        /// </summary>
        private void Viewport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftDown = false;
            var position = e.GetPosition(_viewport3D);
            // Saves the total drag so the next press continues from the current orientation.
            _totalPosition.X = position.X - _lastPosition.X;
            _totalPosition.Y = position.Y - _lastPosition.Y;
        }

        /// <summary>
        /// Rotates the view while the mouse is dragged with the left button down.
        /// </summary>
        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseLeftDown) return;

            Point position = e.GetPosition(_viewport3D);

            double deltaX = position.X - _lastPosition.X;
            double deltaY = position.Y - _lastPosition.Y;
            // Angle equals the total drag length rather than an increment. A delta of (30,40)
            // gives 50 degrees, and each move replaces the angle.
            this.Rotation = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

            // Axis is perpendicular to the drag mapped onto (deltaX, 0, deltaY).
            this.AxisVector = new Vector3D(deltaY, 0, -deltaX);
        }

        /// <summary>
        /// Zooms the camera in or out with the mouse wheel.
        /// </summary>
        private void Viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Positive wheel delta shrinks the scale by 0.25 and negative grows it. Each axis
            // skips a step that would reach 0 or below, so from 1.0 it stops at 0.25.
            double rate = e.Delta > 0 ? -0.25 : 0.25;
            if (_cameraScaleTransform.ScaleX + rate > 0)
                _cameraScaleTransform.ScaleX += rate;
            if (_cameraScaleTransform.ScaleY + rate > 0)
                _cameraScaleTransform.ScaleY += rate;
            if (_cameraScaleTransform.ScaleZ + rate > 0)
                _cameraScaleTransform.ScaleZ += rate;
        }

        #endregion
        #region Constructor and template

        /// <summary>
        /// Sets the default style key for this control.
        /// </summary>
        static _Viewer3D()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(_Viewer3D), new FrameworkPropertyMetadata(typeof(_Viewer3D)));
        }

        /// <summary>
        /// Finds the template parts and hooks up the mouse handlers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // ContentBorder is required, or the next line throws. Parts missing further down stay
            // null, and the members using them then throw.
            _contentBorder = Template.FindName("ContentBorder", this) as Border;
            _contentBorder.MouseLeftButtonDown += Viewport_MouseLeftButtonDown;
            _contentBorder.MouseLeftButtonUp += Viewport_MouseLeftButtonUp;
            _contentBorder.MouseMove += Viewport_MouseMove;
            _contentBorder.MouseWheel += Viewport_MouseWheel;

            _viewport3D = Template.FindName("Viewport3D", this) as Viewport3D;
            _camera = Template.FindName("Camera", this) as PerspectiveCamera;
            _cameraRotateTransformX = Template.FindName("CameraRotateTransformX", this) as RotateTransform3D;
            _axisAngleRotation3D = Template.FindName("AxisAngleRotation3D", this) as AxisAngleRotation3D;
            _cameraScaleTransform = Template.FindName("CameraScaleTransform", this) as ScaleTransform3D;
            _mainModelVisual3D = Template.FindName("MainModelVisual3D", this) as ModelVisual3D;
            _mainAmbientLight = Template.FindName("MainAbientLight", this) as AmbientLight;
            _mainDirectionLight = Template.FindName("MainDirectionLight", this) as DirectionalLight;
            _mainGeometryModel3D = Template.FindName("MainGeometryModel3D", this) as GeometryModel3D;
            // Re-applies a surface set before the template existed, because the setter returned
            // early then.
            Surface = _surface;
            base.OnApplyTemplate();
        }

        #endregion

        #region Surface and mesh generation
        /// <summary>
        /// Gets or sets the surface to display; rebuilds the mesh and resets the camera.
        /// </summary>
        public Surface Surface
        {
            get 
            {
                return _surface;
            }
            set
            {
                _surface = value;
                // Before the template is applied, the surface is only stored.
                if (_mainGeometryModel3D == null) return;
                //build the mesh from the surface and apply the materials
                _mainGeometryModel3D.Geometry = _GenerateMesh(_surface);
                _mainGeometryModel3D.Material = _frontMaterial;
                _mainGeometryModel3D.BackMaterial = _backMaterial;
                // An empty bound, from a null surface or a fully masked one, leaves the camera
                // untouched.
                if (ContentBound.IsEmpty) return;
                //place the camera just beyond the far corner of the bounds
                _camera.Position = new Point3D(ContentBound.SizeX + 1, ContentBound.SizeY + 1, ContentBound.SizeZ + 1);
                //look back toward the origin
                _camera.LookDirection = new Vector3D(-(ContentBound.SizeX + 1), -(ContentBound.SizeY + 1), -(ContentBound.SizeZ + 1));
                //Z axis points up
                _camera.UpDirection = new Vector3D(0, 0, 1);
                _camera.FieldOfView = 45;
            }
        }

        /// <summary>
        /// Bounds of the mesh geometry, or Rect3D.Empty if there is none.
        /// </summary>
        public Rect3D ContentBound
        {
            get
            {
                // Needs the template applied; before that _mainGeometryModel3D is null.
                if (_mainGeometryModel3D.Geometry != null)
                    return _mainGeometryModel3D.Geometry.Bounds;
                else return Rect3D.Empty;
            }
        }

        /// <summary>
        /// Builds a triangle mesh from the surface height map, skipping masked points.
        /// <param name="surface">Surface whose ZMap and Mask are used.</param>
        /// </summary>
        private MeshGeometry3D _GenerateMesh(Surface surface)
        {
            // Reset per mesh so cached indices refer only to this mesh's Positions. A null surface
            // yields null geometry.
            _pointHash = new Dictionary<Point3D, int>();
            if (surface == null) return null;

            MeshGeometry3D mesh = new MeshGeometry3D();

            int width = surface.Width;
            int height = surface.Height;
            float[] zMap = surface.ZMap;
            byte[] mask = surface.Mask;

            double sizeX = 1;
            double sizeY = 1;
            // Each grid cell is split along the W0H0-W1H1 diagonal into two triangles. Width or
            // height below 2 gives an empty mesh.
            for (int h = 0; h < height - 1; h++)
            {
                for (int w = 0; w < width - 1; w++)
                {
                    // zMap and mask are row-major and need width*height entries. With width 4,
                    // cell (w=2, h=1) reads index 6.
                    Point3D W0H0 = new Point3D(w * sizeX, h * sizeY, zMap[h * width + w]);
                    Point3D W1H0 = new Point3D((w + 1) * sizeX, h * sizeY, zMap[h * width + (w + 1)]);
                    Point3D W0H1 = new Point3D(w * sizeX, (h + 1) * sizeY, zMap[(h + 1) * width + w]);
                    Point3D W1H1 = new Point3D((w + 1) * sizeX, (h + 1) * sizeY, zMap[(h + 1) * width + (w + 1)]);

                    // A triangle is emitted only when all three of its corners have mask 0. A cell
                    // can therefore keep one half.
                    if (mask[h * width + w] == 0 && mask[(h + 1) * width + w] == 0 && mask[(h + 1) * width + (w + 1)] == 0)
                        _AddTriangle(mesh, W0H0, W0H1, W1H1);
                    // Same winding as the first triangle, so every face points the same way.
                    if (mask[h * width + w] == 0 && mask[(h + 1) * width + (w + 1)] == 0 && mask[h * width + (w + 1)] == 0)
                        _AddTriangle(mesh, W0H0, W1H1, W1H0);
                }
            }
            return mesh;
        }

        private void _AddTriangle(MeshGeometry3D mesh, Point3D p0, Point3D p1, Point3D p2)
        {
            int index0 = _AddPoint(mesh.Positions, p0);
            int index1 = _AddPoint(mesh.Positions, p1);
            int index2 = _AddPoint(mesh.Positions, p2);
            mesh.TriangleIndices.Add(index0);
            mesh.TriangleIndices.Add(index1);
            mesh.TriangleIndices.Add(index2);
        }

        /// <summary>
        /// Adds the point if it is new and returns its index in the collection.
        /// </summary>
        private int _AddPoint(Point3DCollection points, Point3D point)
        {
            // Deduplicates by exact Point3D equality, so neighbouring triangles share indices. An
            // interior vertex used by up to six triangles is stored once.
            if (_pointHash.ContainsKey(point))
            {
                return _pointHash[point];
            }
            else
            {
                points.Add(point);
                _pointHash.Add(point, points.Count - 1);
                return points.Count - 1;
            }
        }

        #endregion
        #endregion  
    }
}
