/*
 * Returns statistics of a surface's Z map within a rectangle, with the mask passed alongside the Z
 * map.
 */
using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    /// <summary>
    /// Plain holder for a mean and standard deviation pair, both kept as double.
    /// </summary>
    public class MeanStdDev
    {
        public MeanStdDev(double mean, double stdDev)
        {
            Mean = mean;
            StdDev = stdDev;
        }
        public double Mean;
        public double StdDev;
    }

    public partial class Statistics
    {
        public static unsafe float Mean(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            return SurfaceProcessings.ds_Mean(surface._ZMap(), surface._Mask(), rect);
        }

        /// <summary>
        /// Takes only the StdDev from MeanAndStdDev, another member of this partial class, and
        /// narrows it from double to float.
        /// </summary>
        public static float StandardDeviation(Surface surface, Rectangle roi)
        {
            return (float)Statistics.MeanAndStdDev(surface, roi).StdDev;
        }
    }
}
