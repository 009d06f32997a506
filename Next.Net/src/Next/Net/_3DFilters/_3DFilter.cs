/*
 * Static wrappers that run native 3D filters from one surface into another within a rectangle.
 * Each converts the rectangle to the native Rect first. Most pass both the Z map and the mask of
 * src and dst, so the native filter reads and writes both planes; Reverse passes only the masks.
 * The kernel-based filters split a Size into width and height.
 */
using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net._3DFilters
{
    public class _3DFilter
    {
        public static unsafe void Reverse(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            // Only the two masks are handed over, so dst's Z map is not passed to this call.
            _3DFilters.ReverseImages(src._Mask(), dst._Mask(), r);
        }
        /// <summary>
        /// upperScan, lowerScan and threshold go to the native filter unchanged and in this order;
        /// HistogramUnderNoise takes the same arguments in the same order.
        /// </summary>
        public static unsafe void HistogramUpperNoise(Surface src, Surface dst, Rectangle roi, float upperScan, float lowerScan, float threshold)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.HistogramUpperNoiseFilterImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r, upperScan, lowerScan, threshold);
        }
        public static unsafe void HistogramUnderNoise(Surface src, Surface dst, Rectangle roi, float upperScan, float lowerScan, float threshold)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.HistogramUnderNoiseFilterImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r, upperScan, lowerScan, threshold);
        }
        /// <summary>
        /// XFitting, YFitting and RemoveTilt share one signature: src Z map and mask in, dst Z map
        /// and mask out, over the same rect.
        /// </summary>
        public static unsafe void XFitting(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.XFittingImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r);
        }
        public static unsafe void YFitting(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.YFittingImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r);
        }
        public static unsafe void RemoveTilt(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.RemoveTiltImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r);
        }
        /// <summary>
        /// The kernel Size is split into Width, then Height, after the rect, which is the argument
        /// order HighPass, LowPass and Median all use.
        /// </summary>
        public static unsafe void HighPass(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.HighPassImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r, kernel.Width, kernel.Height);
        }
        public static unsafe void LowPass(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.LowPassImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r, kernel.Width, kernel.Height);
        }
        public static unsafe void Median(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            _3DFilters.MedianImages(src._ZMap(), src._Mask(), dst._ZMap(), dst._Mask(), r, kernel.Width, kernel.Height);
        }
    }
}
