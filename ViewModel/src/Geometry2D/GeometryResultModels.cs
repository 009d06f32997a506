/*
 * Holds the measured results of 2D shapes, with one model for each shape kind, all derived from
 * GeometryResultBaseModel. Each setter stores its value and raises a change notification under its
 * property name. There is no comparison with the old value, so assigning an equal value still
 * refreshes bound views.
 */
using System.Collections.ObjectModel;

namespace ViewModel.Geometry2D
{
    public class GeometryTriangleResultModel : GeometryResultBaseModel
    {
        private ObservableCollection<double> _length;
        private double _area;
        /// <summary>
        /// Only replacing the whole collection notifies here; edits inside the collection are
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<double> Length
        {
            get => _length;
            set
            {
                _length = value;
                // The notified name must match the property name exactly, or bindings miss the
                // change.
                OnPropertyChanged("Length");
            }
        }
        /// <summary>
        /// Area exists as a separate property in the triangle, ellipse and rectangle models, so
        /// code reading an area needs the concrete model type.
        /// </summary>
        public double Area
        {
            get => _area;
            set
            {
                _area = value;
                OnPropertyChanged("Area");
            }
        }
    }

    public class GeometryEllipseResultModel : GeometryResultBaseModel
    {
        private double _radius;
        private double _area;
        private double _circumference;
        public double Radius
        {
            get => _radius;
            set
            {
                _radius = value;
                OnPropertyChanged("Radius");
            }
        }
        public double Area
        {
            get => _area;
            set
            {
                _area = value;
                OnPropertyChanged("Area");
            }
        }
        public double Circumference
        {
            get => _circumference;
            set
            {
                _circumference = value;
                OnPropertyChanged("Circumference");
            }
        }
    }

    public class GeometryRectangleResultModel : GeometryResultBaseModel
    {
        private double _width;
        private double _height;
        private double _round;
        private double _area;
        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                OnPropertyChanged("Width");
            }
        }
        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }
        public double Round
        {
            get => _round;
            set
            {
                _round = value;
                OnPropertyChanged("Round");
            }
        }
        public double Area
        {
            get => _area;
            set
            {
                _area = value;
                OnPropertyChanged("Area");
            }
        }
    }

    public class GeometryLineResultModel : GeometryResultBaseModel
    {
        private double _distance;
        public double Distance
        {
            get => _distance;
            set
            {
                _distance = value;
                OnPropertyChanged("Distance");
            }
        }
    }
}
