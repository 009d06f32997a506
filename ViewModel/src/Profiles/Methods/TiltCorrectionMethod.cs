using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    /// <summary>
    /// Fits a line through the unmasked points between Start and End. Subtracting it from the whole
    /// profile produces TiltCorrectedProfile.
    /// </summary>
    public class TiltCorrectionMethod : TwoPointMethodBase, IMethodModel {
        TiltCorrectedProfile _tiltCorrectedProfile = new TiltCorrectedProfile();
        public TiltCorrectedProfile TiltCorrectedProfile {
            get => _tiltCorrectedProfile;
            private set {
                _tiltCorrectedProfile = value;
                OnPropertyChanged("TiltCorrectedProfile");
            }
        }

        private LineEquation _lineEquation;
        public LineEquation LineEquation {
            get => _lineEquation;
            set { _lineEquation = value; OnPropertyChanged("LineEquation"); }
        }

        /// <summary>
        /// The selection holds only the two end points, not the span between them.
        /// </summary>
        protected override ISeries _UpdateSelectedSeries(ProfilePoint start, ProfilePoint end) {
            ISeries series = new PointSeries();
            if (start != null) series.Add(start);
            if (end != null) series.Add(end);

            return series;
        }

        /// <summary>
        /// Missing input or any exception leaves the corrected profile with an empty series.
        /// </summary>
        public override void Compute() {
            ISeries series = new PointSeries();

            if (Series != null && Start != null && End != null) {
                try {
                    int startIndex = Series.IndexOf(Start), endIndex = Series.IndexOf(End);
                    var selectedPoints = new List<Point>();
                    for (int i = startIndex; i <= endIndex; i++) {
                        if (!Series[i].IsMask)
                            selectedPoints.Add(new Point(Series[i].X, Series[i].Y));
                    }
                    LineEquation = TiltCorrection.LinearLineFitting(selectedPoints);

                    // One residual per unmasked point in Series order. valuableIndex below walks
                    // this list in step with the unmasked points.
                    var pList = Series.Where(p => !p.IsMask).Select(p => p.Y - _lineEquation.GetY(p.X)).ToList();

                    // Subtracting the minimum puts the lowest corrected point at 0. Example:
                    // residuals -1, 0.5, 2 become 0, 1.5, 3.
                    var minY_tilt = pList.Min();
                    int valuableIndex = 0;
                    for (int i = 0; i < Series.Count; i++) {
                        var p = Series[i];
                        double y = 0;
                        // Masked points keep their place with a NaN height, so positions line up
                        // with the source.
                        if (p.IsMask) y = double.NaN;
                        else {
                            y = pList[valuableIndex] - minY_tilt;
                            valuableIndex++;
                        }

                        series.Add(new ProfilePoint { Position = p.Position, IsMask = p.IsMask, X = p.X, Y = y });
                    }
                }
                catch (Exception ex) {
                }
            }

            // OriginSeries ties the corrected profile back to its source. ProfileCollection uses
            // it to find the owning profile.
            this.TiltCorrectedProfile.Series = series; this.TiltCorrectedProfile.OriginSeries = this.Series;
        }
    }
}
