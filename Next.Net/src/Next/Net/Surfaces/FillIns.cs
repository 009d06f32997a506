using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces
{
    public class FillIns
    {
        public static unsafe void LinearFillIn(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpSrcDst = surface._Mask();
            SurfaceProcessings.LinearFillIn(surface._ZMap(), dpSrcDst, rect);
        }

        public static unsafe void FarinFill(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            MaskData* dpSrcDst = surface._Mask();
            SurfaceProcessings.FarinFill(surface._ZMap(), dpSrcDst, rect);
        }
    }
}
