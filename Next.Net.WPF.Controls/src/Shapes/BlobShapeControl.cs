using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Next.Net.WPF.Controls.Shapes
{
    /// <summary>
    /// Control that draws a BlobShape by filling its points into a bitmap.
    /// </summary>
    public class BlobShapeControl : VisibleShapeControl
    {
        #region fields
        private static PixelFormat _pixelFormatBgra32 = PixelFormats.Bgra32;
        private WriteableBitmap _bitmap;
        private byte[] _bitmapBackBuffer;
        private int _bitmapPixelWidth;
        private int _bitmapPixelHeight;
        private int _bitmapStride;  
        #endregion
        #region dependency properties
        public static readonly DependencyProperty FillProperty =
          DependencyProperty.Register("Fill", typeof(SolidColorBrush), typeof(BlobShapeControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        #endregion
        #region properties
        /// <summary>
        /// Brush whose color fills the blob's points.
        /// Registered with AffectsRender, so changing it redraws the control.
        /// </summary>
        public SolidColorBrush Fill
        {
            get
            {
                return (SolidColorBrush)GetValue(FillProperty);
            }
            set
            {
                SetValue(FillProperty, value);
            }
        }

        #endregion
        #region shape property

        /// <summary>
        /// The control's Shape as a BlobShape.
        /// </summary>
        public BlobShape BlobShape
        {
            get { return Shape as BlobShape; }
        }

        #endregion
        #region constructor and private methods
        
        /// <summary>
        /// Creates the control for the given BlobShape.
        /// </summary>
        public BlobShapeControl(BlobShape blobShape)
           : base( blobShape )
        {
            Shape = blobShape;
            Fill = blobShape.Fill as SolidColorBrush;
            _InitWriteableBitmap(blobShape.Bound);
        }

        /// <summary>
        /// Creates the WriteableBitmap and back buffer sized to the shape bounds.
        /// </summary>
        private void _InitWriteableBitmap(Rect bound)
        {
            // Sizes are truncated to whole pixels. A bound under one pixel wide or high leaves
            // _bitmap null, and OnRender then draws nothing.
            int width = (int)this.BlobShape.Bound.Width;
            int height = (int)this.BlobShape.Bound.Height;
            if (width <= 0 || height <= 0)
            {
                _bitmap = null;
                return;
            }


            // Adds one so both edges are included; a bound 100 wide covers offsets 0..100, which
            // is 101 pixels.
            _bitmapPixelWidth = width + 1;
            _bitmapPixelHeight = height + 1;
            // Bgra32 uses 32 bits per pixel, so 101 pixels give a 404-byte stride; the +7 rounds
            // up to whole bytes.
            _bitmapStride = (_bitmapPixelWidth * _pixelFormatBgra32.BitsPerPixel + 7) / 8;
            _bitmap = new WriteableBitmap(_bitmapPixelWidth, _bitmapPixelHeight, 96, 96, _pixelFormatBgra32, null);
            // The stride is exactly width times 4, so this buffer holds stride times height bytes.
            _bitmapBackBuffer = new byte[_bitmapPixelWidth * _bitmapPixelHeight * 4];

        }

        /// <summary>
        /// Writes the fill color into the bitmap at each of the given points.
        /// </summary>
        private void _SetColorOnBitmap(WriteableBitmap bitmap, PointCollection points, Rect bound)
        {
            int pixelWidth = bitmap.PixelWidth;
            int pixelHeight = bitmap.PixelHeight;
            int left = (int)bound.Left;
            int top = (int)bound.Top;

            // Opacity is folded into alpha: A 255 at opacity 0.5 gives 127, because the cast
            // truncates. With no Fill, the points are written fully transparent.
            Color fillColor = Fill == null ? Color.FromArgb(0, 0, 0, 0) : Color.FromArgb((byte)(Fill.Color.A * Fill.Opacity), Fill.Color.R, Fill.Color.G, Fill.Color.B);

            foreach (Point pt in points)
            {
                // Row-major offset from the bound's top-left corner. Every point must lie within
                // Bound or the index leaves the buffer.
                int index = ((int)pt.Y - top) * pixelWidth + ((int)pt.X - left);
                _bitmapBackBuffer[index * 4] = fillColor.B;
                _bitmapBackBuffer[index * 4 + 1] = fillColor.G;
                _bitmapBackBuffer[index * 4 + 2] = fillColor.R;
                _bitmapBackBuffer[index * 4 + 3] = fillColor.A;
            }

            // The whole buffer is copied each time, not just the changed pixels.
            bitmap.WritePixels(new Int32Rect(0, 0, pixelWidth, pixelHeight), _bitmapBackBuffer, _bitmapStride, 0);
        }
        #endregion
        #region override method

        protected override void OnRender(DrawingContext drawingContext)
        {

            base.OnRender(drawingContext);
            // The bitmap and buffer are recreated on every render. The new buffer is zeroed, so
            // only the current points are colored and the rest is transparent.
            _InitWriteableBitmap(BlobShape.Bound);

            if (_bitmap != null && _bitmapBackBuffer != null)
            {
                BlobShape shape = (BlobShape)Shape;
                _SetColorOnBitmap(_bitmap, shape.Points, shape.Bound);
                // Drawn at the bound's top-left, at one device-independent unit per pixel.
                drawingContext.DrawImage(_bitmap, new Rect(shape.Bound.Left, shape.Bound.Top, _bitmap.PixelWidth, _bitmap.PixelHeight));
            }           
        }
        #endregion
    }
}
