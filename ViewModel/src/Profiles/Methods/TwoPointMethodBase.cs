/*
 * Picks a start point and an end point on the profile from two fractional positions, Ratio0 and
 * Ratio1, and lets subclasses build SelectedSeries from them. Changing either ratio or the Series
 * picks both points again. Each point that actually changes rebuilds SelectedSeries through
 * _UpdateSelectedSeries, and MethodBase then calls Compute. ReadXml works the other way: it
 * restores the points from the saved selection and derives the ratios from their indices.
 */
using System;
using System.Linq;
using ViewModel.Commons;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    public abstract class TwoPointMethodBase : MethodBase {
        private ProfilePoint _start, _end;
        /// <summary>
        /// The default selection covers the middle half of the profile.
        /// </summary>
        private double _ratio0 = 0.25, _ratio1 = 0.75;

        protected abstract ISeries _UpdateSelectedSeries(ProfilePoint start, ProfilePoint end);

        public override ISeries Series {
            get { return base.Series; }
            set {
                // The base setter runs Compute first, with the old Start and End, before the
                // points are picked again.
                base.Series = value;
                _UpdateStartAndEndPoint();
            }
        }

        public double Ratio0 {
            get => _ratio0;
            set {
                _ratio0 = InRangeValue(value, 0, 1);
                OnPropertyChanged("Ratio0");
                _UpdateStartAndEndPoint();
            }
        }

        public double Ratio1 {
            get => _ratio1;
            set {
                _ratio1 = InRangeValue(value, 0, 1);
                OnPropertyChanged("Ratio1");
                _UpdateStartAndEndPoint();
            }
        }

        private void _UpdateStartAndEndPoint() {
            // Using min and max lets the ratios come in either order, so Start always comes from
            // the smaller ratio.
            var min = Math.Min(Ratio0, Ratio1);
            var max = Math.Max(Ratio0, Ratio1);
            ProfilePoint start = null, end = null;
            if (Series != null && Series.Count > 0) {
                // The index is floor(Count × ratio), capped at the last point so that a ratio of 1
                // stays in range: 100 points with ratios 0.25 and 1.0 give indices 25 and 99.
                int startIndex = Math.Min((int)(Math.Floor(Series.Count * min)), Series.Count - 1);
                start = Series[startIndex];

                int endIndex = Math.Min((int)(Math.Floor(Series.Count * max)), Series.Count - 1);
                end = Series[endIndex];
            }

            // When both points change, SelectedSeries is rebuilt twice, and the first build uses
            // the new start with the old end.
            Start = start; End = end;
        }

        private static bool IsDifferent(object oldValue, object newValue) {
            if (oldValue == null && newValue == null) {
                return false;
            }
            if (oldValue == null && newValue != null) {
                return true;
            }

            // oldValue is non-null at this point, and Equals decides, so points that compare equal
            // do not count as a change.
            return !oldValue.Equals(newValue);
        }

        public static double InRangeValue(double value, double min, double max) {
            if (value < min) return min;
            else if (value > max) return max;
            else return value;
        }

        public virtual ProfilePoint Start {
            get => _start;
            private set {
                if (IsDifferent(_start, value)) {
                    _start = value;
                    SelectedSeries = _UpdateSelectedSeries(_start, _end);
                    OnPropertyChanged("Start");
                }
            }
        }

        public virtual ProfilePoint End {
            get => _end;
            private set {
                if (IsDifferent(_end, value)) {
                    _end = value;
                    SelectedSeries = _UpdateSelectedSeries(_start, _end);
                    OnPropertyChanged("End");
                }
            }
        }

        public override void ReadXml(System.Xml.XmlNode node) {
            base.ReadXml(node);
            // The fields are set directly so that the setters do not rebuild the selection that
            // was just restored.
            _start = SelectedSeries.FirstOrDefault();
            _end = SelectedSeries.LastOrDefault();
            // This is the inverse of the pick: index 50 of 200 points gives 0.25. A point not
            // found in Series gives index -1, which is clamped to 0.
            _ratio0 = InRangeValue(Series.IndexOf(_start) / (double)Series.Count, 0, 1);
            _ratio1 = InRangeValue(Series.IndexOf(_end) / (double)Series.Count, 0, 1);
            Compute();

            OnPropertyChanged("Ratio0");
            OnPropertyChanged("Ratio1");
            OnPropertyChanged("Start");
            OnPropertyChanged("End");
        }
    }
}
