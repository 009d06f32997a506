/*
 * Adds one surface into another within a rectangle, in three native steps that each use srcDst's
 * mask after it has been merged with src's mask.
 */
using Next.Ipp.Image;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public class Arithmetics
    {
        public static unsafe void Add(Surface src, Surface srcDst, Rectangle roi)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            SurfaceProcessings.Mask_Add(src._Mask(), srcDst._Mask(), rect);

            // Runs after Mask_Add, so the Z addition is driven by the merged mask rather than by
            // srcDst's original one.
            SurfaceProcessings.DsArith_Add(src._ZMap(), srcDst._ZMap(), srcDst._Mask(), rect);

            SurfaceProcessings.Mask_SetValue(srcDst._ZMap(), srcDst._Mask(), 0.0F, rect);
        }
    }
}
