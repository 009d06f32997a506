using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Next.Net.GL;
using Point = System.Windows.Point;
using Next.Net.WPF.Controls.Properties;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Next.Net.WPF.Controls.Viewers
{
	/// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:MyCustomControlCS"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:MyCustomControlCS;assembly=MyCustomControlCS"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Browse to and select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:MyCustomControl/>
    ///
    /// </summary>
    public class Viewer3D : Control
    {
        /// <summary>
        /// Set in OnApplyTemplate. The flip helpers and mouse handlers need it assigned first.
        /// </summary>
        private Image _image;
        private DispatcherTimer _renderTimer;
        private Next.Net.GL.GLControl _glHandle = new GLControl();
        private Surface _surface;

        static Viewer3D()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Viewer3D), new FrameworkPropertyMetadata(typeof(Viewer3D)));
        }

        public Viewer3D()
        {
            // Background defaults to white when unset. Init needs a solid colour, so a
            // non-SolidColorBrush here throws NullReferenceException at the cast.
            var bgBrush = GetValue(BackgroundProperty) as Brush;
            Background = bgBrush ?? Brushes.White;

            _glHandle.Init((Background as SolidColorBrush).Color);
            _glHandle.PolarDistance = 1000.0;
            _glHandle.CameraAngle = new Point3D(0.0, 0.0, 0.0);
            _glHandle.LightAngle = new Point3D()
            {
                X = 45.0,
                Y = 30.0,
                Z = 0.0
            };
            // Scale starts as the GL control's value. Only SetScale passes a new value to the GL
            // control, and assigning Scale alone does not.
            Scale = _glHandle.Scale;

            // Send priority with a 1 ms interval renders as often as the dispatcher allows. Each
            // tick copies the current background colour, keeping the previous one for non-solid
            // brushes, then stores the new frame in GlImage.
            _renderTimer = new DispatcherTimer(DispatcherPriority.Send);
            _renderTimer.Interval = TimeSpan.FromMilliseconds(1.0);
            _renderTimer.Tick += (o, e) =>
            {
                _glHandle.Background = (Background as SolidColorBrush)?.Color ?? _glHandle.Background;
                GlImage = _glHandle.Update();
            };
            // Rendering runs only while the control is loaded.
            Loaded += (o, e) => _renderTimer.Start();
            Unloaded += (o, e) => _renderTimer.Stop();
        }

        #region Properties
        /// <summary>
        /// The callback forwards to the CLR property. Setting the CLR property directly does not
        /// update this dependency property.
        /// </summary>
        public static readonly DependencyProperty SurfaceProperty = DependencyProperty.Register("Surface", typeof(Surface), typeof(Viewer3D), new PropertyMetadata(null, (o, e) => { (o as Viewer3D).Surface = e.NewValue as Surface; }));
        public static readonly DependencyProperty GlImageProperty = DependencyProperty.Register("GlImage", typeof(BitmapSource), typeof(Viewer3D), new PropertyMetadata(null) );

        /// <summary>
        /// Surface shown in the 3D view; loads its height map into the GL control.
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
                if( _surface == null )
                {
                    // A null surface clears the GL data with zero size.
                    _glHandle.LoadFloats(null, null, 0, 0);
                }
                else
                {
                    _glHandle.LoadFloats(_surface.ZMap, _surface.Mask, _surface.Width, _surface.Height);
                    // Camera is centred over the grid. A 640x480 surface gives (320, 240, 0).
                    _glHandle.CameraPos = new Point3D(_surface.Width / 2.0, _surface.Height / 2.0, 0.0);
                }
            }
        }

        public Point3D Scale { get; set; }

        public BitmapSource GlImage
        {
            get
            {
                return (BitmapSource)GetValue(GlImageProperty);
            }
            internal set
            {
                SetValue(GlImageProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Restores the constructor's camera defaults. Does nothing without a surface.
        /// </summary>
        public void InitCameraPos()
        {
            if (_surface == null)
                return;
            _glHandle.CameraPos = new Point3D(_surface.Width / 2.0, _surface.Height / 2.0, 0.0);
            _glHandle.CameraAngle = new Point3D(0.0, 0.0, 0.0);
            _glHandle.PolarDistance = 1000.0;
        }

        /// <summary>
        /// Mirrors y within the image height. For height 100, 0 becomes 99 and 99 becomes 0.
        /// Math.Abs keeps out-of-range input non-negative, so 100 gives 1.
        /// </summary>
        private int VerticalFlip(int y)
        {
            return Math.Abs(((int)_image.Height - 1) - y);
        }

        private int HorizontalFlip(int x)
        {
            return Math.Abs(((int)_image.Width - 1) - x);
        }

        /// <summary>
        /// Keeps Scale and the GL control in step.
        /// </summary>
        public void SetScale(Point3D scale)
        {
            Scale = scale;
            _glHandle.Scale = Scale;
        }

        /// <summary>
        /// Mirrors both axes after truncating to int, so the GL control gets coordinates measured
        /// from the bottom-right. In a 200x100 image, (10,20) becomes (189,79).
        /// </summary>
        private System.Drawing.Point MirrorPoint(Point point)
        {
            return new System.Drawing.Point()
            {
                X = Math.Abs(((int)_image.Width - 1) - (int)point.X),
                Y = Math.Abs(((int)_image.Height - 1) - (int)point.Y)
            };
        }

        public override void OnApplyTemplate()
        {
            // Template must contain an Image named "_Image". Otherwise the next line throws
            // NullReferenceException.
            _image = Template.FindName("_Image", this) as Image;
            _image.SizeChanged += (o, e) =>
            {
                var size = e.NewSize;
                // GL output follows the image size, with DIP values truncated to int.
                _glHandle.Resize((int)size.Width, (int)size.Height);
            };
            _image.MouseLeftButtonDown += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseLeftButtonDown(MirrorPoint(position));
            };
            _image.MouseLeftButtonUp += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseLeftButtonUp(MirrorPoint(position));
            };
            _image.MouseMove += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseMove(MirrorPoint(position));
            };
            _image.MouseWheel += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseWheel(MirrorPoint(position), e.Delta);
            };
            _image.MouseRightButtonDown += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseRightButtonDown(MirrorPoint(position));
            };
            _image.MouseRightButtonUp += (o, e) =>
            {
                var position = e.GetPosition(_image);
                _glHandle.MouseRightButtonUp(MirrorPoint(position));
            };

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Converts a WPF key to a Win32 virtual-key code. The control subscribes to no keyboard
        /// events itself, so callers must forward keys.
        /// </summary>
        public void KeyDown(System.Windows.Input.Key key)
        {
            var virtualKey = KeyInterop.VirtualKeyFromKey(key);
            _glHandle.KeyDown(virtualKey);
        }

        public void KeyUp(System.Windows.Input.Key key)
        {
            var virtualKey = KeyInterop.VirtualKeyFromKey(key);
            _glHandle.KeyUp(virtualKey);
        }
    }
}
