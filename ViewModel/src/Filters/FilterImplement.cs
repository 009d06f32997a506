/*
 * Defines the concrete filters used in the chain. Each one supplies a display name, a default
 * parameter list and a Do method that calls a surface library routine over the full surface
 * rectangle. The Filters namespace holds reverse, noise, median, low-pass, high-pass and tilt
 * operations, and FillIns holds the fill and fitting operations. Parameters are read by position,
 * so Parameters[0] must be the entry created in InitializeFilterParameters. After a recipe load,
 * parameter values are strings, which is why they pass through Convert rather than a cast.
 */
using System;
using System.Linq;

namespace ViewModel.Filters
{
    namespace Filters
    {
        public class HighPassFilter : FilterViewModel
        {
            /// <summary>
            /// 고역필터 생성자
            /// </summary>
            public HighPassFilter() : base("High Pass") { }
            /// <summary>
            /// The single Kernel Size entry, default 3, is read by Do as Parameters[0].
            /// </summary>
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection()
                {
                    new FilterParameter("Kernel Size",3)
                };
            }

            /// <summary>
            /// 고역 필터 Next 의 _3DFilters HighPass 작동
            /// </summary>
            /// <param name="src"></param>
            /// <param name="dst"></param>
            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // The kernel size is used for both width and height, so the default 3 gives a 3x3
                // kernel. A loaded string "5" converts to 5, giving 5x5.
                Next.Net._3DFilters._3DFilter.HighPass(src, dst, new System.Drawing.Size(Convert.ToInt32(Parameters[0].ParameterValue), Convert.ToInt32(Parameters[0].ParameterValue)), new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }
        public class HistogramUnderNoiseFilter : FilterViewModel
        {
            public HistogramUnderNoiseFilter() : base("Under Noise") { }
            /// <summary>
            /// Threshold is a percentage, default 20.0.
            /// </summary>
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection()
                {
                    new FilterParameter("Threshold",20.0f)
                };
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // The percentage is scaled to a fraction, so the default 20 becomes 0.2. It is
                // passed along with the surface's own Max and Min values.
                Next.Net._3DFilters._3DFilter.HistogramUnderNoise(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height), src.Max, src.Min, Convert.ToSingle(Parameters[0].ParameterValue) * 0.01f);
            }
        }

        public class HistogramUpperNoiseFilter : FilterViewModel
        {
            public HistogramUpperNoiseFilter() : base("Upper Noise") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection()
                {
                    new FilterParameter("Threshold",20.0f)
                };
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // Same scaling as the under-noise filter: a threshold of 20 is passed as 0.2
                // together with src.Max and src.Min.
                Next.Net._3DFilters._3DFilter.HistogramUpperNoise(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height), src.Max, src.Min, Convert.ToSingle(Parameters[0].ParameterValue) * 0.01f);
            }
        }
        public class LowPassFilter : FilterViewModel
        {
            public LowPassFilter() : base("Low Pass") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection()
                {
                    new FilterParameter("Kernel Size",3)
                };
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // Square kernel built from Parameters[0], as in the high-pass filter; the default
                // gives 3x3.
                Next.Net._3DFilters._3DFilter.LowPass(src, dst, new System.Drawing.Size(Convert.ToInt32(Parameters[0].ParameterValue), Convert.ToInt32(Parameters[0].ParameterValue)), new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }
        public class MedianFilter : FilterViewModel
        {
            public MedianFilter() : base("Median") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection()
                {
                    new FilterParameter("Kernel Size",3)
                };
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                int size = Convert.ToInt32(Parameters[0].ParameterValue);
                // Even sizes are lowered by one to make them odd: 4 becomes 3, 3 stays 3, and 0
                // becomes -1.
                if (size % 2 == 0) size--;
                Next.Net._3DFilters._3DFilter.Median(src, dst, new System.Drawing.Size(size, size), new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }
        public class ReverseFilter : FilterViewModel
        {
            public ReverseFilter() : base("Reverse") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                // Has no parameters, so Do reads no Parameters entry.
                return new FilterParameterCollection();
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                Next.Net._3DFilters._3DFilter.Reverse(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }

        public class TiltRemover : FilterViewModel
        {
            public TiltRemover() : base("Tilt Remove") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                // Has no parameters, so Do reads no Parameters entry.
                return new FilterParameterCollection();
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                Next.Net._3DFilters._3DFilter.RemoveTilt(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }
    }

    namespace FillIns
    {
        public class LinearFill : FilterViewModel
        {
            public LinearFill() : base("Linear Fill") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection();
            }

            /// <summary>
            /// Ignores src and modifies dst in place. Within Run, dst already holds the previous
            /// filter's output, so the fill applies to that output.
            /// </summary>
            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                Next.Net.Surfaces.FillIns.LinearFillIn(dst, new System.Drawing.Rectangle(0, 0, dst.Width, dst.Height));
            }
        }

        public class QuadraticFill : FilterViewModel
        {
            public QuadraticFill() : base("Quadratic Fill") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection();
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // Like the linear fill, this ignores src and works on dst in place over its full
                // rectangle.
                Next.Net.Surfaces.FillIns.FarinFill(dst, new System.Drawing.Rectangle(0, 0, dst.Width, dst.Height));
            }
        }

        public class XFill : FilterViewModel
        {
            public XFill() : base("X Fill") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection();
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // Unlike the two fill-ins above, this reads src and writes dst.
                Next.Net._3DFilters._3DFilter.XFitting(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }

        public class YFill : FilterViewModel
        {
            public YFill() : base("Y Fill") { }
            protected override FilterParameterCollection InitializeFilterParameters()
            {
                return new FilterParameterCollection();
            }

            public override void Do(Next.Net.Surface src, Next.Net.Surface dst)
            {
                // Reads src and writes dst over the full surface rectangle, like the X variant.
                Next.Net._3DFilters._3DFilter.YFitting(src, dst, new System.Drawing.Rectangle(0, 0, src.Width, src.Height));
            }
        }
    }
}
