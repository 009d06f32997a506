/*
 * Turns a bound Surface into a BitmapSource through its ToRGB method for WPF bindings; any other
 * input or unsuitable target type gives null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Next.Net.WPF.Controls.Converters
{
    /// <summary>
    /// Converts a Surface into an RGB BitmapSource.
    /// </summary>
    public class SurfaceToRGBConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var surface = value as Surface;
            if (surface == null)
                return null;

            // IsAssignableFrom also accepts targets of type object or ImageSource, since
            // BitmapSource can be assigned to both.
            if( targetType.IsAssignableFrom( typeof( BitmapSource ) ) )
            {
                return surface.ToRGB();
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is not supported; null is returned for every input.
            return null;
        }
    }
}
