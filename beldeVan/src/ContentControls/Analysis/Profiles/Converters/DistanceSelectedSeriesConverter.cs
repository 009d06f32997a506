/*
 * Builds a three-point line from the first two points of a bound series. It inserts a corner point
 * so the line drops vertically from the higher point to the lower point's level and then runs
 * horizontally to the other point. A value that is not a series gives null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ViewModel.Profiles.Series;

namespace beldeVan.ContentControls.Analysis.Profiles.Converters
{
    /// <summary>
    /// Класс конвертера для отображения линии выделенного интервала
    /// </summary>
    public class DistanceSelectedSeriesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resultSeries = default(ISeries);

            if (value != null && value is ISeries)
            {
                var series = value as ISeries;
                var point1 = series[0];
                var point2 = series[1];
                var minValue = Math.Min(point1.Y, point2.Y);
                // The corner sits under the higher point, or under point1 on a tie. Example: (0,5)
                // and (10,2) give the corner (0,2) and the path (0,5),(0,2),(10,2).
                var secondXValue = point1.Y < point2.Y ? point2.X : point1.X;

                resultSeries = new PointSeries
                {
                    point1,
                    new ProfilePoint { X = secondXValue, Y = minValue },
                    point2
                };
            }

            return resultSeries;
        }

        /// <summary>
        /// One-way binding only, so the result is never converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
