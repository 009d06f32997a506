using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public partial class Statistics
    {
        public static unsafe MeanStdDev MeanAndStdDev(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            // Mean and standard deviation come from one native call over the masked height map
            // inside roi.
            SurfaceProcessings.ds_MeanStdDev(surface._ZMap(), surface._Mask(), rect, out double mean, out double stdDev);
            return new MeanStdDev(mean, stdDev);
        }
    }
}
