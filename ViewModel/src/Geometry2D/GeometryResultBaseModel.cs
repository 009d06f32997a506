/*
 * Holds a roughness view model with change notification for geometry results. Also provides a
 * helper that measures the length of a pixel polyline in physical units, using the surface's
 * per-axis resolution.
 */
using Next.Net;
using Next.Net.WPF.Controls.Shapes;
using ViewModel.Profiles.Methods;
using ViewModel.Profiles.Series;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Media3D = System.Windows.Media.Media3D;

namespace ViewModel.Geometry2D
{
    public class GeometryResultBaseModel : Commons.ViewModelBase
    {
        private RoughnessViewModel _roughness;
        public RoughnessViewModel Roughness
        {
            get => _roughness;
            set
            {
                _roughness = value;
                OnPropertyChanged("Roughness");
            }
        }
    }

    public class PointGeometry
    {
        /// <summary>
        /// Sums the lengths of consecutive segments, so fewer than two points give 0. For points
        /// (0,0) and (3,4) with resolution X=1 and Y=1 the result is 5; with X=0.5 and Y=0.5 it is
        /// 2.5.
        /// </summary>
        public static double GetTotalDistance(Surface surface, List<System.Drawing.Point> points)
        {
            double totalDistance = 0;
            for (var i = 1; i < points.Count; i++)
            {
                var start = points[i - 1];
                var end = points[i];
                totalDistance += _DistanceXY(start, end, surface.Resolution);
            }
            return totalDistance;
        }
        private static double _DistanceXY(System.Drawing.Point p1, System.Drawing.Point p2, Media3D.Point3D resolution)
        {
            // Only the X and Y components of the resolution are used; Z plays no part in the
            // distance.
            return Math.Sqrt(Math.Pow((p1.X - p2.X) * resolution.X, 2) + Math.Pow((p1.Y - p2.Y) * resolution.Y, 2));
        }
    }
}
