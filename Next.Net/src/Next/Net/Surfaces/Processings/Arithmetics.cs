using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public class Arithmetics
    {
        public static unsafe void Add(Surface src, Surface srcDst, Rectangle roi)
        {
            Rect rect_mask_CPU = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpSrcDstMark = srcDst._Mask();
            MaskData* dpSrcMark = src._Mask();
            SurfaceProcessings.Mask_Add(dpSrcMark, dpSrcDstMark, rect_mask_CPU);

            Rect rect_ds = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpMarkDst = srcDst._Mask();
            ZMapData* dsDstValue = srcDst._ZMap();
            SurfaceProcessings.DsArith_Add(src._ZMap(), dsDstValue, dpMarkDst, rect_ds);

            Rect rect_markSet = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDstMark2 = srcDst._Mask();
            SurfaceProcessings.Mask_SetValue(srcDst._ZMap(), dpDstMark2, 0.0F, rect_markSet);
        }
    }
}
