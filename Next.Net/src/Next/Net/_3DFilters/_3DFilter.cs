using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net._3DFilters
{
    public class _3DFilter
    {
        public static unsafe void Reverse(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            _3DFilters.ReverseImages(src._Mask(), dpDst, r);
        }
        public static unsafe void HistogramUpperNoise(Surface src, Surface dst, Rectangle roi, float upperScan, float lowerScan, float threshold)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.HistogramUpperNoiseFilterImages(src._ZMap(), dpSrcMask, ds_, dpDst, r, upperScan, lowerScan, threshold);
        }
        public static unsafe void HistogramUnderNoise(Surface src, Surface dst, Rectangle roi, float upperScan, float lowerScan, float threshold)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.HistogramUnderNoiseFilterImages(src._ZMap(), dpSrcMask, ds_, dpDst, r, upperScan, lowerScan, threshold);
        }
        public static unsafe void XFitting(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.XFittingImages(src._ZMap(), dpSrcMask, ds_, dpDst, r);
        }
        public static unsafe void YFitting(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.YFittingImages(src._ZMap(), dpSrcMask, ds_, dpDst, r);
        }
        public static unsafe void RemoveTilt(Surface src, Surface dst, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.RemoveTiltImages(src._ZMap(), dpSrcMask, ds_, dpDst, r);
        }
        public static unsafe void HighPass(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.HighPassImages(src._ZMap(), dpSrcMask, ds_, dpDst, r, kernel.Width, kernel.Height);
        }
        public static unsafe void LowPass(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.LowPassImages(src._ZMap(), dpSrcMask, ds_, dpDst, r, kernel.Width, kernel.Height);
        }
        public static unsafe void Median(Surface src, Surface dst, Size kernel, Rectangle roi)
        {
            Rect r = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            ZMapData* ds_ = dst._ZMap();
            MaskData* dpSrcMask = src._Mask();
            _3DFilters.MedianImages(src._ZMap(), dpSrcMask, ds_, dpDst, r, kernel.Width, kernel.Height);
        }
    }
}
