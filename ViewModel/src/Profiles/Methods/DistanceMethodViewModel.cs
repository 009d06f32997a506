/*
 * Measures the straight-line distance between the two selected points, along with its X and Y
 * components. Compute runs whenever SelectedSeries is reassigned, which happens each time Start or
 * End changes.
 */
using System;


namespace ViewModel.Profiles.Methods {
    public class DistanceMethodViewModel : TwoPointMethodBase {
        private double _length;
        private double _width;
        private double _height;

        public double Length {
            get => _length;
            set { _length = value; OnPropertyChanged("Length"); }
        }

        public double Width {
            get => _width;
            set { _width = value; OnPropertyChanged("Width"); }
        }

        public double Height {
            get => _height;
            set { _height = value; OnPropertyChanged("Height"); }
        }

        public override void Compute() {
            // The fields are reset first so that a missing endpoint reports zeros, and the three
            // notifications are raised once at the end. Example: Start (1, 2) and End (4, 6) give
            // Width 3, Height 4 and Length 5.
            _length = _width = _height = 0;
            if (Start != null && End != null) {
                _width = Math.Abs(Start.X - End.X);
                _height = Math.Abs(Start.Y - End.Y);
                _length = Math.Sqrt(Math.Pow(_width, 2) + Math.Pow(_height, 2));
            }

            // 변경된 값 UI에 반영하기 위해 이벤트를 발생시킨다.
            OnPropertyChanged("Length"); OnPropertyChanged("Width"); OnPropertyChanged("Height");
        }

        protected override Series.ISeries _UpdateSelectedSeries(Series.ProfilePoint start, Series.ProfilePoint end) {
            Series.PointSeries series = new Series.PointSeries();
            // The selection holds only the endpoints, with none of the points between them; a null
            // endpoint is left out.
            if (start != null) series.Add(start);
            if (end != null) series.Add(end);
            return series;
        }
    }
}
