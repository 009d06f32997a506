using Next.Ipp.Image;
using Next.Net.Images;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Next.Net.Surfaces.Processings
{
    public class Comparer
    {
        public enum eComparison
        {
            Less = 0,
            LessEqual,
            Equal,
            GreaterEqual,
            Greater
        }

        public static unsafe GrayImage Binarization(Surface source, Rectangle roi, [MarshalAs(UnmanagedType.U1)] bool resize, float threshold, Comparer.eComparison comparison)
        {
            GrayImage grayImage = new GrayImage(source.Size);
            Rect src = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            void* gray = grayImage._gray;
            SurfaceProcessings.Binarization(source._ZMap(), (MaskData*)gray, src, threshold, (Next.Ipp.Image.eComparison)comparison);
            return grayImage;
        }

        public static unsafe void Binarization(Surface source, GrayImage binary, Rectangle roi, float threshold, Comparer.eComparison comparison)
        {
            Rect src = ARUtilFuncs.Net.Conv_Rectangle_To_Rect(roi);
            void* gray = binary._gray;
            SurfaceProcessings.Binarization(source._ZMap(), (MaskData*)gray, src, threshold, (Next.Ipp.Image.eComparison)comparison);
        }
    }
}
