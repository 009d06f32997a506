/*
 * Counts the regions of the surface at or above a height threshold. A new surface resets Threshold
 * to the surface mean over its full area. Each Threshold assignment binarizes the surface and puts
 * one Peak per blob into a fresh Peaks collection.
 */
using Next.Net.IP.Blobs;
using Next.Net.Surfaces.Processings;
using System.Collections.ObjectModel;
using System.Drawing;
using ViewModel.Commons;

namespace ViewModel.PeakCounts
{
    public class PeakCount : SurfaceTask
    {
        private double _threshold;
        private ObservableCollection<Peak> _peaks = new ObservableCollection<Peak>();

        /// <summary>
        /// 이 높이 이상인 영역을 Peak로 센다
        /// </summary>
        public double Threshold
        {
            get { return _threshold; }
            set
            {
                _threshold = value; OnPropertyChanged("Threshold");

                // Compute runs even when the value is unchanged, so assigning the same threshold
                // still rebuilds Peaks.
                Compute();
            }
        }

        public ObservableCollection<Peak> Peaks
        {
            get { return _peaks; }
            private set { _peaks = value; OnPropertyChanged("Peaks"); }
        }

        protected override void OnSurfaceUpdated(object sender, SurfaceChangedEventArgs e)
        {
            base.OnSurfaceUpdated(sender, e);

            Threshold = Surface == null ? 0.0 : Statistics.Mean(Surface, new Rectangle(0, 0, Surface.Width, Surface.Height));
        }

        private void Compute()
        {
            var peaks = new ObservableCollection<Peak>();

            if (Surface != null)
            {
                // The threshold is cast to float, which may round it; GreaterEqual keeps heights
                // equal to the threshold.
                var binary = Comparer.Binarization(Surface, new Rectangle(0, 0, Surface.Width, Surface.Height), false, (float)Threshold, Comparer.eComparison.GreaterEqual);

                foreach (var blob in Blob.Find(binary))
                {
                    peaks.Add(new Peak() { Surface = Surface, Blob = blob });
                }
            }

            // Replacing the collection, rather than clearing and refilling it, raises a single
            // Peaks change.
            Peaks = peaks;
        }
    }
}
