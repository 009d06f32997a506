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
    /// Now촦꿎桿
    /// </summary>
    public class _Viewer3D : Control
    {
        #region 槨뭐竟츰肝

        private bool _isMouseLeftDown = false;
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
        /// ど렴N결炬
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
        /// 詩榴檄N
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

        #region 痰빵뵨屢략

        public static readonly DependencyProperty SurfaceProperty = DependencyProperty.Register("Surface", typeof(Surface), typeof(_Viewer3D), new PropertyMetadata(null, (o, e) => { (o as _Viewer3D).Surface = e.NewValue as Surface; }));

        #region 랙箇잚謹긴좆

        private Dictionary<Point3D, int> _pointHash;
        /// <summary>
        /// Now졍鞏
        /// </summary>
        private Surface _surface;

        #endregion

        #region 醵똑

        /// <summary>
        /// 渴흙N츰肝櫓속돨Viewport令
        /// </summary>
        private void Viewport_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftDown = true;
            _lastPosition = e.GetPosition(_viewport3D);
            _lastPosition.Offset(-_totalPosition.X, -_totalPosition.Y);
        }

        /// <summary>
        /// 姦역N츰肝櫓속돨Viewport令
        /// </summary>
        private void Viewport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftDown = false;
            var position = e.GetPosition(_viewport3D);
            _totalPosition.X = position.X - _lastPosition.X;
            _totalPosition.Y = position.Y - _lastPosition.Y;
        }

        /// <summary>
        /// 姦땍N츰肝櫓속돨Viewport
        /// </summary>
        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseLeftDown) return;

            Point position = e.GetPosition(_viewport3D);

            double deltaX = position.X - _lastPosition.X;
            double deltaY = position.Y - _lastPosition.Y;
            this.Rotation = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);

            this.AxisVector = new Vector3D(deltaY, 0, -deltaX);
        }

        /// <summary>
        /// 儺땡N츰肝櫓속돨Viewport
        /// </summary>
        private void Viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double rate = e.Delta > 0 ? -0.25 : 0.25;
            if (_cameraScaleTransform.ScaleX + rate > 0)
                _cameraScaleTransform.ScaleX += rate;
            if (_cameraScaleTransform.ScaleY + rate > 0)
                _cameraScaleTransform.ScaleY += rate;
            if (_cameraScaleTransform.ScaleZ + rate > 0)
                _cameraScaleTransform.ScaleZ += rate;
        }

        #endregion
        #region 뭐芚

        /// <summary>
        /// Now?朞嶝숑데뒈
        /// </summary>
        static _Viewer3D()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(_Viewer3D), new FrameworkPropertyMetadata(typeof(_Viewer3D)));
        }

        /// <summary>
        /// 륩蛟폘땡친謹엇퓌친謹
        /// </summary>
        public override void OnApplyTemplate()
        {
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
            Surface = _surface;
            base.OnApplyTemplate();
        }

        #endregion

        #region 盧랏
        /// <summary>
        /// 삿혤샀딧痰Now졍鞏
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
                if (_mainGeometryModel3D == null) return;
                //눼쉔분쟁돨MeshGeometry3도節넥
                _mainGeometryModel3D.Geometry = _GenerateMesh(_surface);
                _mainGeometryModel3D.Material = _frontMaterial;
                _mainGeometryModel3D.BackMaterial = _backMaterial;
                if (ContentBound.IsEmpty) return;
                //쐤촦샀돨Camera蘭離離춤分瀝뇜꼩균듐
                _camera.Position = new Point3D(ContentBound.SizeX + 1, ContentBound.SizeY + 1, ContentBound.SizeZ + 1);
                //쐤촦직숑鑒렴蕎
                _camera.LookDirection = new Vector3D(-(ContentBound.SizeX + 1), -(ContentBound.SizeY + 1), -(ContentBound.SizeZ + 1));
                //쐤촦緞숑鑒렴蕎
                _camera.UpDirection = new Vector3D(0, 0, 1);
                _camera.FieldOfView = 45;
            }
        }

        /// <summary>
        /// 삿혤shape돨긱써
        /// </summary>
        public Rect3D ContentBound
        {
            get
            {
                if (_mainGeometryModel3D.Geometry != null)
                    return _mainGeometryModel3D.Geometry.Bounds;
                else return Rect3D.Empty;
            }
        }

        /// <summary>
        /// 쥼杰陋셨崎Now졍鞏
        /// <param name="surface">Now졍鞏꿎桿,頓契膽뙈릿昑</param>
        /// </summary>
        private MeshGeometry3D _GenerateMesh(Surface surface)
        {
            _pointHash = new Dictionary<Point3D, int>();
            if (surface == null) return null;

            MeshGeometry3D mesh = new MeshGeometry3D();

            int width = surface.Width;
            int height = surface.Height;
            float[] zMap = surface.ZMap;
            byte[] mask = surface.Mask;

            double sizeX = 1;
            double sizeY = 1;
            for (int h = 0; h < height - 1; h++)
            {
                for (int w = 0; w < width - 1; w++)
                {
                    Point3D W0H0 = new Point3D(w * sizeX, h * sizeY, zMap[h * width + w]);
                    Point3D W1H0 = new Point3D((w + 1) * sizeX, h * sizeY, zMap[h * width + (w + 1)]);
                    Point3D W0H1 = new Point3D(w * sizeX, (h + 1) * sizeY, zMap[(h + 1) * width + w]);
                    Point3D W1H1 = new Point3D((w + 1) * sizeX, (h + 1) * sizeY, zMap[(h + 1) * width + (w + 1)]);

                    if (mask[h * width + w] == 0 && mask[(h + 1) * width + w] == 0 && mask[(h + 1) * width + (w + 1)] == 0)
                        _AddTriangle(mesh, W0H0, W0H1, W1H1);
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
        /// 쐤볶땍Point3D
        /// </summary>
        private int _AddPoint(Point3DCollection points, Point3D point)
        {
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
