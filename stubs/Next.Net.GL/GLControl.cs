// Stand-in for Next.Net.GL.GLControl (an OpenGL renderer, not rebuilt): it keeps what it is given and
// returns from Update() a frame of the size last given to Resize, filled with the background colour.
namespace Next.Net.GL
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Media3D;

    public class GLControl
    {
        private float[] _zMap;
        private byte[] _mask;
        private int _mapWidth;
        private int _mapHeight;
        private int _width = 1;
        private int _height = 1;
        private BitmapSource _frame;
        private Color _frameBackground;

        public Color Background { get; set; }

        public double PolarDistance { get; set; }

        public Point3D CameraPos { get; set; }

        public Point3D CameraAngle { get; set; }

        public Point3D LightAngle { get; set; }

        public Point3D Scale { get; set; } = new Point3D(1.0, 1.0, 1.0);

        public void Init(Color background)
        {
            Background = background;
        }

        public void LoadFloats(float[] zMap, byte[] mask, int width, int height)
        {
            _zMap = zMap;
            _mask = mask;
            _mapWidth = width;
            _mapHeight = height;
        }

        public void Resize(int width, int height)
        {
            _width = Math.Max(width, 1);
            _height = Math.Max(height, 1);
        }

        public BitmapSource Update()
        {
            if (_frame == null || _frame.PixelWidth != _width || _frame.PixelHeight != _height || _frameBackground != Background)
            {
                var pixels = new int[_width * _height];
                Array.Fill(pixels, Background.A << 24 | Background.R << 16 | Background.G << 8 | Background.B);
                _frame = BitmapSource.Create(_width, _height, 96, 96, PixelFormats.Bgra32, null, pixels, _width * 4);
                _frameBackground = Background;
            }
            return _frame;
        }

        public void MouseLeftButtonDown(System.Drawing.Point position)
        {
        }

        public void MouseLeftButtonUp(System.Drawing.Point position)
        {
        }

        public void MouseRightButtonDown(System.Drawing.Point position)
        {
        }

        public void MouseRightButtonUp(System.Drawing.Point position)
        {
        }

        public void MouseMove(System.Drawing.Point position)
        {
        }

        public void MouseWheel(System.Drawing.Point position, int delta)
        {
        }

        public void KeyDown(int virtualKey)
        {
        }

        public void KeyUp(int virtualKey)
        {
        }
    }
}
