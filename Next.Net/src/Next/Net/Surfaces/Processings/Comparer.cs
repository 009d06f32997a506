/*
 * Binarizes a surface's Z map against a float threshold into a gray image, within a rectangle. It
 * maps the local comparison enum onto the native one by a numeric cast.
 */
using Next.Ipp.Image;
using Next.Net.Images;
using System.Collections.Generic;
using System.Drawing;

namespace Next.Net.Surfaces.Processings
{
    public class Comparer
    {
        /// <summary>
        /// The cast at each call keeps the integer value, so these members must keep the same order
        /// and values as Next.Ipp.Image.eComparison.
        /// </summary>
        public enum eComparison
        {
            Less = 0,
            LessEqual,
            Equal,
            GreaterEqual,
            Greater
        }

        public static unsafe GrayImage Binarization(Surface source, Rectangle roi, bool resize, float threshold, Comparer.eComparison comparison)
        {
            // The output image takes the full source size, not the roi size, so pixels outside roi
            // are left as the new image has them.
            GrayImage grayImage = new GrayImage(source.Size);
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            SurfaceProcessings.Binarization(source._ZMap(), grayImage._gray, rect, threshold, (Next.Ipp.Image.eComparison)comparison);
            return grayImage;
        }

        /// <summary>
        /// This overload writes into a caller-supplied image, so the caller can reuse one buffer
        /// across calls.
        /// </summary>
        public static unsafe void Binarization(Surface source, GrayImage binary, Rectangle roi, float threshold, Comparer.eComparison comparison)
        {
            Rect rect = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            SurfaceProcessings.Binarization(source._ZMap(), binary._gray, rect, threshold, (Next.Ipp.Image.eComparison)comparison);
        }
    }
}
