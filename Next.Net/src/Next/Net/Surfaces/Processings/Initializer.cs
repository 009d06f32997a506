using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public class Initializer
    {
        public static unsafe void Copy(Surface src, Surface dst, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpDst = dst._Mask();
            SurfaceProcessings.Mask_Copy(src._Mask(), dpDst, rect);
            ZMapData* ds_ = dst._ZMap();
            SurfaceProcessings.DsInit_Copy(src._ZMap(), ds_, rect);
        }

        public static unsafe void Fill(Surface src, float value, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpSrc = src._Mask();
            SurfaceProcessings.Mask_SetValue(src._ZMap(), dpSrc, value, rect);
        }
    }
}
