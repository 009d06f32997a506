/*
 * Computes height statistics for one blob over a height surface and exposes them as bindable
 * properties. Assigning either Surface or Blob reruns Compute, so the values follow whichever
 * input changed last. Until both are set, every statistic is published as zero and Center as the
 * origin. Assigning Blob also rebuilds Shape from the blob's bound and points before the
 * statistics are recomputed.
 */
using Next.Net.IP.Blobs;
using Next.Net.WPF.Controls.Shapes;
using ViewModel.Commons;
using System.Windows;

namespace ViewModel.PeakCounts
{
    public class Peak: ViewModelBase, ISurfaceTask
    {
        private Blob _blob;
        private IVisibleShape _shape;
        private Next.Net.Surface _surface;
        private double _area;
        private double _minHeight;
        private double _maxHeight;
        private double _averageHeight;
        private double _volume;
        private Point _center;


        public Next.Net.Surface Surface
        {
            get { return _surface; }
            set 
            { 
                _surface = value; OnPropertyChanged("Surface");

                Compute();
            }
        }

        public Blob Blob
        {
            get { return _blob; }
            set 
            { 
                _blob = value;

                this.Shape = new BlobShape(this._blob.Bound, this._blob.Points);

                OnPropertyChanged("Blob"); 
                
                Compute();
            }
        }

        public IVisibleShape Shape
        {
            get { return _shape; }
            private set { _shape = value; OnPropertyChanged("Shape"); }
        }

        /// <summary>
        /// Samples the surface at each blob point, truncating coordinates to integers, and derives
        /// all six statistics in one pass. For three points with heights 2, 5 and 8 and a
        /// resolution of 0.5 by 0.5, it yields min 2, max 8, volume 15, average 5 and area 0.75.
        /// </summary>
        private void Compute()
        {
            var area= 0.0;

            var minHeight = 0.0;
            var maxHeight = 0.0;
            var avgHeight = 0.0;
            var volume = 0.0;

            var center = new Point(0, 0);

            if(Surface != null && Blob!= null)
            {
                // Seeded from the float extremes so the first sampled height replaces both; with
                // no points they stay at these limits and the divisions below give NaN.
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;

                foreach (var pt in Blob.Points)
                {
                    center.X += pt.X;
                    center.Y += pt.Y;

                    var h = this.Surface.At((int)pt.X, (int)pt.Y);

                    if (minHeight > h)
                        minHeight = h;

                    if (maxHeight < h)
                        maxHeight = h;

                    volume += h;
                }

                var numPixels = (double)Blob.Points.Count;

                // Area is the pixel count scaled by the per-pixel footprint, while volume stays
                // the plain sum of heights.
                area = Surface.Resolution.X * Surface.Resolution.Y * numPixels;

                center.X /= numPixels;
                center.Y /= numPixels;

                avgHeight = volume / numPixels;
            }

            // Each assignment raises its own change notification, and every statistic is written
            // even when an input is missing.
            this.Area = area;
            this.MinHeight = minHeight;
            this.MaxHeight = maxHeight;
            this.AverageHeight = avgHeight;
            this.Volume = volume;
            this.Center = center;
        }

        public double Area
        {
            get { return _area; }
            set { _area = value; OnPropertyChanged("Area"); }
        }

        public double MinHeight
        {
            get { return _minHeight; }
            set { _minHeight = value; OnPropertyChanged("MinHeight"); }
        }

        public double MaxHeight
        {
            get { return _maxHeight; }
            set { _maxHeight = value; OnPropertyChanged("MaxHeight"); }
        }

        public double AverageHeight
        {
            get { return _averageHeight; }
            set { _averageHeight = value; OnPropertyChanged("AverageHeight"); }
        }

        public double Volume
        {
            get { return _volume; }
            set {_volume = value; OnPropertyChanged("Volume"); }
        }

        public Point Center
        {
            get { return _center; }
            set { _center = value; OnPropertyChanged("Center"); }
        }
    }
}
