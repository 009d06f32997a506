/*
 * Holds a polygon as an observable point collection. Replacing the collection raises
 * PolygonPoints, but this class raises nothing when items inside it change.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System.Collections.ObjectModel;
    using System.Windows;

    public class PolygonShape : ShapeBase
    {
        #region Properties

        private ObservableCollection<Point> _polygonPoints;

        public ObservableCollection<Point> PolygonPoints
        {
            get
            {
                return _polygonPoints;
            }

            set
            {
                _polygonPoints = value;
                OnPropertyChanged("PolygonPoints");
            }
        }

        #endregion Properties
    }
}
