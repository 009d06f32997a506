/*
 * Shows a double as text with three decimal places and parses text back to a double; any value it
 * cannot handle is returned as is.
 */
using System;
using System.Windows.Data;

namespace beldeVan.Resources.Converters
{
    /// <summary>
    /// Returns double as string converter.
    /// </summary>
    public class DoubleToStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            try
            {
                // The unboxing cast succeeds only for a boxed double, so an int or a string throws
                // and falls to the catch. "F3" uses the current culture, so 2.5 becomes 2.500 with
                // that culture's separator.
                double result = (double)value;
                return result.ToString("F3");
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // string to double 
            try
            {
                // double.Parse also uses the current culture; null or unparsable text throws, and
                // the original value is returned instead.
                return double.Parse(value as string);
            }
            catch (Exception)
            {
                return value;
            }
        }
    }
}
