/*
 * Unit tests for the surface filters and fill-ins, plus the XML recipe and cloning of a filter
 * list. Each test builds a small surface in which mask byte 255 marks an invalid pixel, runs one
 * filter from source into a clone, and checks hand-computed heights and mask bits.
 */
using System.Linq;
using System.Xml;
using Next.Net;
using ViewModel.Filters;
using ViewModel.Filters.FillIns;
using ViewModel.Filters.Filters;
using Xunit;

namespace beldeVan.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// The destination starts as a clone of the source, so pixels a filter leaves alone keep
        /// the source values.
        /// </summary>
        private static Surface _Do(FilterViewModel filter, Surface src)
        {
            var dst = (Surface)src.Clone();
            filter.Do(src, dst);
            return dst;
        }

        /// <summary>
        /// With no mask given, every byte is 0, so every pixel is valid.
        /// </summary>
        private static Surface _Surface(int width, float[] heights, byte[] mask = null)
        {
            return ProcessingTests._Surface(width, heights, mask ?? new byte[heights.Length]);
        }

        [Fact]
        public void ReverseInvertsTheMask()
        {
            var dst = _Do(new ReverseFilter(), _Surface(3, new[] { 1f, 2f, 3f }, new byte[] { 0, 255, 0 }));

            Assert.Equal(new[] { true, false, true }, new[] { dst.IsMask(0, 0), dst.IsMask(1, 0), dst.IsMask(2, 0) });
        }

        [Fact]
        public void NoiseFiltersMaskOnlyTheSparseEndBinsWithThresholdInPercent()
        {
            // Twenty-one heights on a 3-wide surface: ten at 0, ten at 50 and a single 100 at
            // index 20. The test expects only the lone extreme value to be masked, while the two
            // well-filled groups stay.
            var upper = Enumerable.Repeat(0f, 10).Concat(Enumerable.Repeat(50f, 10)).Append(100f).ToArray();
            var dst = _Do(new HistogramUpperNoiseFilter(), _Surface(3, upper));
            Assert.Equal(new[] { 20 }, Enumerable.Range(0, 21).Where(i => dst.Mask[i] != 0));

            // Mirroring with 100 - z turns the lone 100 into 0, still at index 20, so the
            // under-noise filter must mask that same pixel.
            var under = upper.Select(z => 100f - z).ToArray();
            dst = _Do(new HistogramUnderNoiseFilter(), _Surface(3, under));
            Assert.Equal(new[] { 20 }, Enumerable.Range(0, 21).Where(i => dst.Mask[i] != 0));
        }

        [Fact]
        public void LowAndHighPassUseTheMeanOfValidNeighbours()
        {
            // A 3x3 grid of 1 to 8 with the 100 at (2,2) masked. Low pass at (0,0) averages 1, 2,
            // 4 and 5 to 3; at (1,1) it averages 1 to 8, which is 36 / 8 = 4.5, leaving out the
            // masked 100. High pass is value minus that mean: 1 - 3 = -2 and 5 - 4.5 = 0.5.
            var src = _Surface(3, new[] { 1f, 2f, 3f, 4f, 5f, 6f, 7f, 8f, 100f }, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 255 });

            var low = _Do(new LowPassFilter(), src);
            Assert.Equal(3f, low.At(0, 0), 4);
            Assert.Equal(4.5f, low.At(1, 1), 4);
            Assert.True(low.IsMask(2, 2));

            var high = _Do(new HighPassFilter(), src);
            Assert.Equal(-2f, high.At(0, 0), 4);
            Assert.Equal(0.5f, high.At(1, 1), 4);
        }

        [Fact]
        public void MedianRemovesASpikeAndMakesAnEvenKernelOdd()
        {
            // Heights i * 7 % 5 lie between 0 and 4; the centre pixel (index 12) is set to a 1000
            // spike.
            var heights = Enumerable.Range(0, 25).Select(i => (float)(i * 7 % 5)).ToArray();
            heights[12] = 1000f;
            var src = _Surface(5, heights);
            var median = new MedianFilter();

            var odd = _Do(median, src);
            Assert.True(odd.At(2, 2) < 5f);

            // The test expects a kernel size of 4 to give the same map as the default size, so an
            // even size is made odd.
            median.Parameters[0].ParameterValue = 4;
            Assert.Equal(odd.ZMap, _Do(median, src).ZMap);
        }

        [Fact]
        public void TiltRemoverSubtractsTheFittedPlane()
        {
            // Heights follow the plane z = 2x + 3y + 1 with the centre masked. Fitting the eight
            // valid pixels recovers that plane, so subtracting it leaves 0 everywhere except the
            // masked centre, which stays masked.
            var src = _Surface(3, Enumerable.Range(0, 9).Select(i => 2f * (i % 3) + 3f * (i / 3) + 1f).ToArray(),
                new byte[] { 0, 0, 0, 0, 255, 0, 0, 0, 0 });

            var dst = _Do(new TiltRemover(), src);

            Assert.All(Enumerable.Range(0, 9).Where(i => i != 4), i => Assert.Equal(0f, dst.ZMap[i], 4));
            Assert.True(dst.IsMask(1, 1));
        }

        [Fact]
        public void XAndYFillInterpolateInnerRunsOnly()
        {
            // In the row 9, 2, gap, 8, gap only the inner gap has valid pixels on both sides, and
            // it becomes (2 + 8) / 2 = 5. The end pixels have a neighbour on one side only, so
            // they stay masked.
            var row = _Surface(5, new[] { 9f, 2f, 0f, 8f, 0f }, new byte[] { 255, 0, 255, 0, 255 });
            var dst = _Do(new XFill(), row);
            Assert.Equal(5f, dst.At(2, 0), 4);
            Assert.False(dst.IsMask(2, 0));
            Assert.True(dst.IsMask(0, 0) && dst.IsMask(4, 0));

            // The same five values laid out as a 1-wide column must give the same result with
            // YFill.
            var column = _Surface(1, row.ZMap, row.Mask);
            dst = _Do(new YFill(), column);
            Assert.Equal(5f, dst.At(0, 2), 4);
            Assert.True(dst.IsMask(0, 0) && dst.IsMask(0, 4) && !dst.IsMask(0, 2));
        }

        [Fact]
        public void LinearFillAveragesRowAndColumnInterpolations()
        {
            // Corners and centre are masked. The row through the centre interpolates 4 and 8 to 6,
            // and the column interpolates 2 and 4 to 3; their average is 4.5.
            var src = _Surface(3, new[] { 0f, 2f, 0f, 4f, 0f, 8f, 0f, 4f, 0f }, new byte[] { 255, 0, 255, 0, 255, 0, 255, 0, 255 });

            var dst = _Do(new LinearFill(), src);

            Assert.Equal(4.5f, dst.At(1, 1), 4);
            Assert.False(dst.IsMask(1, 1));
        }

        [Fact]
        public void QuadraticFillFollowsTheParabolaThroughThreeValidPixels()
        {
            // The valid pixels hold 0, 1, 9 and 16, which is x squared at x = 0, 1, 3 and 4. The
            // masked -7 is ignored and x = 2 is filled with 4.
            var dst = _Do(new QuadraticFill(), _Surface(5, new[] { 0f, 1f, -7f, 9f, 16f }, new byte[] { 0, 0, 255, 0, 0 }));

            Assert.Equal(4f, dst.At(2, 0), 4);
            Assert.False(dst.IsMask(2, 0));
        }

        [Fact]
        public void RecipeRoundTripKeepsFiltersInOrderAndParameters()
        {
            // An extra Parameter element named Unknown is added under the second filter's node,
            // and reading must skip it. The filter order and the 35.5 value must survive the XML
            // round trip.
            var filters = new FilterCollection { new MedianFilter(), new HistogramUpperNoiseFilter() };
            filters[1].Parameters[0].ParameterValue = 35.5f;
            var node = filters.WriteXml(new XmlDocument());
            var unknown = node.OwnerDocument.CreateElement("Parameter");
            unknown.SetAttribute("ParameterName", "Unknown");
            unknown.SetAttribute("ParameterValue", "1");
            node.ChildNodes[1].FirstChild.AppendChild(unknown);

            var read = new FilterCollection();
            read.ReadXml(node);

            Assert.Equal(new[] { typeof(MedianFilter), typeof(HistogramUpperNoiseFilter) }, read.Select(x => x.GetType()));
            Assert.Equal(35.5f, System.Convert.ToSingle(read[1].Parameters[0].ParameterValue));
        }

        [Fact]
        public void CloneKeepsChangedParameters()
        {
            var filter = new HistogramUpperNoiseFilter();
            filter.Parameters[0].ParameterValue = 35.5f;

            // Changing the original after cloning must not reach the clone, so the clone's
            // parameters are separate objects.
            var clone = filter.Clone();
            filter.Parameters[0].ParameterValue = 20f;

            Assert.Equal(35.5f, System.Convert.ToSingle(clone.Parameters[0].ParameterValue));
        }
    }
}
