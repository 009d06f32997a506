/*
 * Turns a bound collection of doubles into display text, each value fixed to two decimals and
 * joined with " / ". For example, 3, 4 and 5 become "3.00 / 4.00 / 5.00". A null value yields
 * null, and ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace beldeVan.ContentControls._2DGeometry.Conveters
{
    public class  TrigangleLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {


            if (value == null)
                return null;
            var _str = string.Empty;
            for (int i = 0; i < (value as ObservableCollection<double>).Count; i++)
            {
                var _val = string.Format("{0:0.00}",(value as ObservableCollection<double>)[i]);

                // Only the value at index 2 is written without a trailing separator.
                if (i == 2)
                {
                    _str = _str + _val  ;
                }
                else
                {
                    _str = _str + _val + " / ";
                }
            }

            return _str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
