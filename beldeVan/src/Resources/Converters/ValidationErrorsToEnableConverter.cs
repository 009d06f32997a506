/*
 * Turns a binding's validation error list into an enabled flag: false while errors exist, true
 * otherwise. Anything that is not a ReadOnlyObservableCollection<ValidationError>, including null,
 * counts as having no errors and yields true. Converting back is not supported.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace beldeVan.Resources.Converters
{
    /// <summary>
    /// Returns true if not existed validation's error,
    /// otherwise return false.
    /// </summary>
    public class ValidationErrorsToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var errors = value as ReadOnlyObservableCollection<ValidationError>;
            
            if (errors != null && errors.Count > 0)
            {
                return false;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
