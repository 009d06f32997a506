/*
 * Holds an ordered profile of ProfilePoint samples taken along a path on a surface, and keeps its
 * highest and lowest unmasked points current as the collection changes. CreateProfile builds a
 * series from a list of pixel positions. Each sample's X is its cumulative scaled distance along
 * the path, and its Y is the surface value, or NaN where the surface is masked. MinPoint and
 * MaxPoint are updated incrementally on Add and by a full rescan on Replace or Remove, while MinY
 * and MaxY are computed on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using ViewModel.Commons;

namespace ViewModel.Profiles.Series {
    public class PointSeries : ObservableCollection<ProfilePoint>, ISeries, ISurfaceTask, ICloneable {
        private ProfilePoint _maxPoint, _minPoint;

        /// <summary>
        ///     Surface에서 프로파일을 생성하여 PointSeries로 전환
        /// </summary>
        /// <param name="surface"> 프로파일을 생성할 원본 데이터 </param>
        /// <param name="points"> 프로파일에 추가될 데이터에 대한 포지션을 정의한 모음 </param>
        public static PointSeries CreateProfile(Next.Net.Surface surface, List<System.Drawing.Point> points) {
            PointSeries profile = new PointSeries();
            // A null surface or an empty position list gives an empty series with no Surface.
            if (surface != null && points.Count != 0) {
                profile.Surface = surface;
                var point = points[0];
                // The first sample's X is its scaled distance from the origin, unless either of
                // its coordinates is zero, in which case it is 0. Example: with resolution (0.5,
                // 0.5), positions (3, 4) and then (6, 8) give X values 2.5 and 5.0.
                double distanceXY = point.X == 0 || point.Y == 0 ? 0 : Math.Sqrt(Math.Pow(surface.Resolution.X * points[0].X, 2) + Math.Pow(surface.Resolution.Y * points[0].Y, 2));

                profile.Add(CreateProfilePoint(surface, points[0], distanceXY));
                for (int i = 1; i < points.Count; i++) {
                    var before = points[i - 1];
                    var after = points[i];
                    // Each later X adds the scaled step length from the previous position, so X
                    // never decreases along the path.
                    distanceXY += _DistanceXY(new Point(before.X, before.Y), new Point(after.X, after.Y), surface.Resolution);

                    profile.Add(CreateProfilePoint(surface, after, distanceXY));
                }

                // Min and max are found again over the finished profile, with ties going to the
                // first point at that height. If every sample is masked, Max throws and the catch
                // leaves MinPoint and MaxPoint as the Add handler left them, which is null because
                // masked points are skipped.
                try {
                    var rawDatas = profile.Where(x => !x.IsMask);
                    double maxHeight = rawDatas.Max(x => x.Y);
                    profile.MaxPoint = rawDatas.Where(x => x.Y.Equals(maxHeight)).FirstOrDefault();
                    double minHeight = rawDatas.Min(x => x.Y);
                    profile.MinPoint = rawDatas.Where(x => x.Y.Equals(minHeight)).FirstOrDefault();
                }
                catch (Exception) {
                }
            }

            return profile;
        }

        /// <summary>
        /// Euclidean distance between two pixel positions, with the X and Y differences scaled by
        /// the resolution; Z is ignored.
        /// </summary>
        private static double _DistanceXY(Point p1, Point p2, Point3D resolution) => Math.Sqrt(Math.Pow((p1.X - p2.X) * resolution.X, 2) + Math.Pow((p1.Y - p2.Y) * resolution.Y, 2));

        private static ProfilePoint CreateProfilePoint(Next.Net.Surface surface, System.Drawing.Point position, double x) {
            var height = surface.At(position);
            var mask = surface.IsMask(position);

            // Position keeps the pixel coordinates and the surface value even for a masked point;
            // only Y becomes NaN.
            return new ProfilePoint {
                Position = new Point3D(position.X, position.Y, height),
                IsMask = mask,
                X = x,
                Y = mask ? double.NaN : height
            };
        }

        public Next.Net.Surface Surface { get; set; }
        public Point3D Resolution {
            get {
                // Without a Surface, a unit resolution is reported.
                Point3D resolution = new Point3D(1, 1, 1);
                if (Surface != null) resolution = Surface.Resolution;
                return resolution;
            }
        }

        public ProfilePoint MaxPoint {
            get => _maxPoint;
            set { _maxPoint = value; OnPropertyChanged(new PropertyChangedEventArgs("MaxPoint")); }
        }

        public ProfilePoint MinPoint {
            get => _minPoint;
            set { _minPoint = value; OnPropertyChanged(new PropertyChangedEventArgs("MinPoint")); }
        }

        public double MinY {
            get {
                double value = double.NaN;
                try {
                    // With no unmasked points, Min throws InvalidOperationException, which is
                    // caught so that the property returns NaN; MaxY behaves the same way.
                    value = this.Where(x => !x.IsMask).Min(x => x.Y);
                }
                catch (InvalidOperationException) {
                }
                catch (Exception ex) { throw ex; }
                return value;
            }
        }

        public double MaxY {
            get {
                double value = double.NaN;
                try {
                    value = this.Where(x => !x.IsMask).Max(x => x.Y);
                }
                catch (InvalidOperationException) {
                }
                catch (Exception ex) { throw ex; }
                return value;
            }
        }

        public PointSeries() {
            // The handler is attached here, and the other constructors chain to this one, so
            // points added through any constructor update MinPoint and MaxPoint.
            this.CollectionChanged += (o, e) => {
                switch (e.Action) {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // On Add, only the new items are compared with the current extremes, which
                        // is enough because adding a point cannot remove an extreme.
                        _UpdateMinMaxFrom(e.NewItems);
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        MaxPoint = null;
                        MinPoint = null;
                        // A removed or replaced item may have been an extreme, so both are cleared
                        // and the whole series is scanned again.
                        _UpdateMinMaxFrom(this);
                        break;

                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // A Reset, as from Clear, leaves no points, so the extremes are simply
                        // cleared; Move is ignored because the set of points is unchanged.
                        MaxPoint = null;
                        MinPoint = null;
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    default:
                        break;
                }
            };
        }

        public PointSeries(ICollection<ProfilePoint> series) : this((IEnumerable<ProfilePoint>)series) {
        }

        public PointSeries(IEnumerable<ProfilePoint> series) : this() {
            foreach (var point in series) {
                this.Add(point);
            }
        }

        private void _UpdateMinMaxFrom(IList items) {
            if (items == null) return;

            foreach (var item in items) {
                _UpdateMinMax(item as ProfilePoint);
            }
        }

        private void _UpdateMinMax(ProfilePoint point) {
            // Masked points never become an extreme, and ties keep the existing point because the
            // comparisons are strict.
            if (point.IsMask) return;

            if (MaxPoint == null) MaxPoint = point;
            else MaxPoint = MaxPoint.Y < point.Y ? point : MaxPoint;

            if (MinPoint == null) MinPoint = point;
            else MinPoint = MinPoint.Y > point.Y ? point : MinPoint;
        }

        public object Clone() {
            // Each point is copied through its Clone. MinPoint and MaxPoint are then overwritten
            // with clones of the originals, and Surface is assigned as it is.
            var series = new PointSeries(this.Select(x => x.Clone() as ProfilePoint));
            series.MinPoint = this.MinPoint?.Clone() as ProfilePoint;
            series.MaxPoint = this.MaxPoint?.Clone() as ProfilePoint;
            series.Surface = this.Surface;
            return series;
        }
    }
}
