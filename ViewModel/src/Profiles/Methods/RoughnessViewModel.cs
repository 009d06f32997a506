/*
 * Computes roughness statistics of the profile heights about their mean, ignoring masked points,
 * and publishes each result through a change-notifying property.
 */
using System;
using System.Linq;
using ViewModel.Commons;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    public class RoughnessViewModel : MethodBase {
        private double _ra, _rp, _rv, _rq, _rz;
        private double _avg;

        public double Ra {
            get => _ra;
            private set { _ra = value; OnPropertyChanged("Ra"); }
        }

        public double Rp {
            get => _rp;
            private set { _rp = value; OnPropertyChanged("Rp"); }
        }

        public double Rv {
            get => _rv;
            private set { _rv = value; OnPropertyChanged("Rv"); }
        }

        public double Rq {
            get => _rq;
            private set { _rq = value; OnPropertyChanged("Rq"); }
        }

        public double Rz {
            get => _rz;
            private set { _rz = value; OnPropertyChanged("Rz"); }
        }

        public double Avg {
            get => _avg;
            private set { _avg = value; OnPropertyChanged("Avg"); }
        }

        public override void Compute() {
            try {
                // originData and difference are lazy queries, so each later call enumerates Series
                // again, and difference is sorted again each time.
                var originData = from point in Series.Where(x => !x.IsMask) select point.Y;

                // With no unmasked points, Average throws and the catch sets every result to 0; a
                // null Series ends up there as well.
                var avg = originData.Average();
                Avg = avg;
                var difference = from point in originData
                                 let diff = (point - avg)
                                 orderby diff
                                 select diff;

                // The deviations are sorted ascending, so the last is the highest point above the
                // mean and the first is the lowest, which is zero or negative. Example: Y values
                // 1, 2, 3, 6 give mean 3 and deviations -2, -1, 0, 3, so Rp is 3, Rv is -2 and Rz
                // is 5.
                var maxValue = difference.LastOrDefault();
                var minValue = difference.FirstOrDefault();
                this.Rp = maxValue;
                this.Rv = minValue;
                Rz = maxValue - minValue;

                // Ra is the mean absolute deviation and Rq is the root of the mean squared
                // deviation; for the example above they are 1.5 and √3.5 ≈ 1.87.
                Ra = difference.Select(x => Math.Abs(x)).Average();
                Rq = Math.Sqrt(difference.Select(x => Math.Pow(x, 2)).Average());

            }
            catch (Exception) { Rp = Rv = Rz = Ra = Rq = Avg = 0.0; }
        }
    }
}
