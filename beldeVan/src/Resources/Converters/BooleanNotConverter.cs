/*
 * Inverts bool values for WPF bindings in both directions; anything that is not a bool, including
 * null, passes through unchanged.
 */
using System;
using System.Windows.Data;

namespace beldeVan.Resources.Converters
{
    /// <summary>
    /// Negates a boolean value.
    /// </summary>
    public class BooleanNotConverter : IValueConverter
    {
        /// <summary>
        /// Shared by Convert and ConvertBack, since negation is its own inverse.
        /// </summary>
        private object _Not(object value)
        {
            if (value != null && value is bool)
            {
                return !(bool)value;
            }

            return value;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _Not(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _Not(value);
        }
    }
}
