/*
 * Thin wrappers over the native surface fill-in routines. Each converts the System.Drawing
 * rectangle to the native Rect and passes the surface's Z map and mask together.
 */
using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces
{
    public class FillIns
    {
        public static unsafe void LinearFillIn(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            // The Z map and the mask both come from the same surface, so the call works on one
            // surface in place.
            SurfaceProcessings.LinearFillIn(surface._ZMap(), surface._Mask(), rect);
        }

        public static unsafe void FarinFill(Surface surface, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            SurfaceProcessings.FarinFill(surface._ZMap(), surface._Mask(), rect);
        }
    }
}
