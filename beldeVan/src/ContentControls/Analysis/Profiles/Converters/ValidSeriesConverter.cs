/*
 * Copies each point of a bound series into a new observable collection of new ProfilePoint objects
 * with the same X and Y, so the result shares no point instances with the source. A null or
 * non-series value gives an empty collection, never null.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using ViewModel.Profiles.Series;

namespace beldeVan.ContentControls.Analysis.Profiles.Converters
{
    /// <summary>
    /// Класс для преобразования серии в коллекцию новых точек, по одной на каждую точку серии
    /// </summary>
    public class ValidSeriesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var series = value as ISeries;
            var profilePoints = new ObservableCollection<IProfilePoint>();
            if (series == null)
            {
                return profilePoints;
            }

            foreach (var point in series)
            {
                var newPoint = new ProfilePoint { X = point.X, Y = point.Y };
                profilePoints.Add(newPoint);
            }

            return profilePoints;
        }

        /// <summary>
        /// Conversion back to a series is not supported and always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
