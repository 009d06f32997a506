/*
 * Copies or fills surfaces within a rectangle by calling native routines that take the mask and Z
 * map separately.
 */
using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public class Initializer
    {
        public static unsafe void Copy(Surface src, Surface dst, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            // The mask is copied before the Z map, so both planes of dst come from src over the
            // same rect.
            SurfaceProcessings.Mask_Copy(src._Mask(), dst._Mask(), rect);
            SurfaceProcessings.DsInit_Copy(src._ZMap(), dst._ZMap(), rect);
        }

        public static unsafe void Fill(Surface surface, float value, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            // Passes only this surface's own mask with the value; no other surface is involved.
            SurfaceProcessings.Mask_SetValue(surface._ZMap(), surface._Mask(), value, rect);
        }
    }
}
