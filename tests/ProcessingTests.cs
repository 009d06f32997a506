/*
 * Unit tests for the arithmetic, binarization, copy and fill, and statistics routines. These
 * routines act only inside a rectangular ROI and treat mask byte 255 as invalid. The _Surface
 * helper is shared with the filter tests.
 */
using System;
using System.Drawing;
using Next.Net;
using Next.Net.Surfaces.Processings;
using Xunit;

namespace beldeVan.Tests
{
    public class ProcessingTests
    {
        /// <summary>
        /// The height is heights.Length / width; heights and mask are copied in row order.
        /// </summary>
        internal static Surface _Surface(int width, float[] heights, byte[] mask)
        {
            var surface = new Surface(width, heights.Length / width);
            heights.CopyTo(surface.ZMap, 0);
            mask.CopyTo(surface.Mask, 0);
            return surface;
        }

        [Fact]
        public void AddSumsValidAndMasksEither()
        {
            // The 2x2 ROI covers indices 0 to 3. Index 0 gives 1 + 10 = 11 and index 3 gives 4 +
            // 40 = 44. Indices 1 and 2 are masked in one of the two surfaces, so the result there
            // is 0 and masked. Indices 4 and 5 lie outside the ROI and keep 50 and 60.
            var src = _Surface(2, new[] { 1f, 2f, 3f, 4f, 5f, 6f }, new byte[] { 0, 255, 0, 0, 0, 0 });
            var dst = _Surface(2, new[] { 10f, 20f, 30f, 40f, 50f, 60f }, new byte[] { 0, 0, 255, 0, 0, 0 });

            Arithmetics.Add(src, dst, new Rectangle(0, 0, 2, 2));

            Assert.Equal(new[] { 11f, 0f, 0f, 44f, 50f, 60f }, dst.ZMap);
            Assert.Equal(new byte[] { 0, 255, 255, 0, 0, 0 }, dst.Mask);
        }

        [Fact]
        public void BinarizationComparesInsideRoi()
        {
            // The ROI covers x 0 to 2. The test expects 0 for 1, 255 for 2 (2 >= 2), 255 for the
            // masked pixel at x 2, and 0 at x 3 outside the ROI.
            var source = _Surface(4, new[] { 1f, 2f, 3f, 4f }, new byte[] { 0, 0, 255, 0 });
            var roi = new Rectangle(0, 0, 3, 1);

            var image = Comparer.Binarization(source, roi, false, 2f, Comparer.eComparison.GreaterEqual);
            Assert.Equal(new byte[] { 0, 255, 255, 0 }, new[] { image.At(0, 0), image.At(1, 0), image.At(2, 0), image.At(3, 0) });
        }

        [Fact]
        public void CopyAndFillStayInsideRoi()
        {
            var src = _Surface(2, new[] { 1f, 2f, 3f, 4f }, new byte[] { 0, 255, 255, 0 });
            var dst = _Surface(2, new[] { 9f, 9f, 9f, 9f }, new byte[] { 0, 0, 0, 0 });

            // Only the first row is copied, heights and mask together; the second row keeps 9, 9
            // and mask 0.
            Initializer.Copy(src, dst, new Rectangle(0, 0, 2, 1));
            Assert.Equal(new[] { 1f, 2f, 9f, 9f }, dst.ZMap);
            Assert.Equal(new byte[] { 0, 255, 0, 0 }, dst.Mask);

            // The ROI is column x = 1 (indices 1 and 3). Only the masked index 1 becomes -1, while
            // the valid index 3 keeps 4.
            Initializer.Fill(src, -1f, new Rectangle(1, 0, 1, 2));
            Assert.Equal(new[] { 1f, -1f, 3f, 4f }, src.ZMap);
        }

        [Fact]
        public void StatisticsSkipMaskedPixels()
        {
            // The ROI holds 1, 100 (masked), 3 and 5, so the mean is (1 + 3 + 5) / 3 = 3. The
            // squared deviations 4, 0 and 4 sum to 8, which is divided by 3.
            var surface = _Surface(3, new[] { 1f, 100f, 2f, 3f, 5f, -50f }, new byte[] { 0, 255, 0, 0, 0, 255 });
            var roi = new Rectangle(0, 0, 2, 2);

            Assert.Equal(3f, Statistics.Mean(surface, roi), 5);
            Assert.Equal((float)Math.Sqrt(8.0 / 3.0), Statistics.StandardDeviation(surface, roi), 5);
        }
    }
}
