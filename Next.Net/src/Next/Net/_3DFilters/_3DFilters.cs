using Next.Ipp.Image;
using System;

namespace Next.Net._3DFilters
{
    public static class _3DFilters
    {
        /// <summary>
        /// A mask byte of 0 means valid and any nonzero value means masked; 255 is the value this
        /// class writes for masked pixels.
        /// </summary>
        private const byte K_MASKED = 255;
        private const int K_HISTOGRAM_BINS = 100;

        // dst mask = the inverse of the src mask.
        public static unsafe void ReverseImages(MaskData* src, MaskData* dst, Rect roi)
        {
            // Clipped against the smaller width and height of the two masks, since both are
            // indexed with the same x and y.
            Rect r = roi.Clip(Math.Min(src->Width, dst->Width), Math.Min(src->Height, dst->Height));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                // Width serves as the row stride for both masks.
                byte* s = src->Data + y * src->Width;
                byte* d = dst->Data + y * dst->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    // Any nonzero value becomes 0, and only 0 becomes K_MASKED.
                    d[x] = s[x] != 0 ? (byte)0 : K_MASKED;
                }
            }
        }

        // dst = src; from the top bin of a 100-bin histogram of valid heights over [lowerScan, upperScan] inward, bins below threshold × the largest bin count are noise up to the first that is not; their pixels become masked.
        public static unsafe void HistogramUpperNoiseFilterImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, float upperScan, float lowerScan, float threshold)
        {
            _HistogramNoise(src, srcMask, dst, dstMask, roi, upperScan, lowerScan, threshold, true);
        }

        // dst = src; from the bottom bin of a 100-bin histogram of valid heights over [lowerScan, upperScan] inward, bins below threshold × the largest bin count are noise up to the first that is not; their pixels become masked.
        public static unsafe void HistogramUnderNoiseFilterImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, float upperScan, float lowerScan, float threshold)
        {
            _HistogramNoise(src, srcMask, dst, dstMask, roi, upperScan, lowerScan, threshold, false);
        }

        // dst = src; along each row, a run of masked pixels with valid pixels on both sides is filled by linear interpolation and made valid; runs that reach the roi edge stay masked.
        public static unsafe void XFittingImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi)
        {
            // _Copy copies src into dst first, so the fitting then works on dst alone inside the
            // clipped r.
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                // A step of 1 walks one row of r.Width pixels starting at r.X.
                _FitRuns(dst->Data + y * dst->Width + r.X, 1, dstMask->Data + y * dstMask->Width + r.X, 1, r.Width);
            }
        }

        // dst = src; along each column, a run of masked pixels with valid pixels on both sides is filled by linear interpolation and made valid; runs that reach the roi edge stay masked.
        public static unsafe void YFittingImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi)
        {
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            for (int x = r.X; x < r.X + r.Width; x++)
            {
                // A step of Width walks down one column of r.Height pixels starting at r.Y.
                _FitRuns(dst->Data + r.Y * dst->Width + x, dst->Width, dstMask->Data + r.Y * dstMask->Width + x, dstMask->Width, r.Height);
            }
        }

        // The least-squares plane over valid pixels is subtracted; mask kept.
        public static unsafe void RemoveTiltImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi)
        {
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            double sx = 0, sy = 0, sz = 0;
            long n = 0;
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (dstMask->Data[y * dstMask->Width + x] == 0)
                    {
                        sx += x;
                        sy += y;
                        sz += dst->Data[y * dst->Width + x];
                        n++;
                    }
                }
            }
            // With no valid pixels, dst stays a plain copy of src.
            if (n == 0)
            {
                return;
            }

            // The means are taken first and the second-pass sums are centred on them, which keeps
            // the normal equations well scaled for large x and y.
            double mx = sx / n, my = sy / n, mz = sz / n;
            double sxx = 0, syy = 0, sxy = 0, sxz = 0, syz = 0;
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (dstMask->Data[y * dstMask->Width + x] == 0)
                    {
                        double dx = x - mx, dy = y - my, dz = dst->Data[y * dst->Width + x] - mz;
                        sxx += dx * dx;
                        syy += dy * dy;
                        sxy += dx * dy;
                        sxz += dx * dz;
                        syz += dy * dz;
                    }
                }
            }

            // a and b solve the 2×2 normal equations for z − mz = a(x − mx) + b(y − my).
            double a, b;
            double det = sxx * syy - sxy * sxy;
            // This is a relative test for a near-singular system. For example, if all valid pixels
            // lie on one row, then syy = 0 and det = 0, so the fallback gives a = sxz / sxx and b
            // = 0.
            if (det > 1e-12 * sxx * syy)
            {
                a = (sxz * syy - syz * sxy) / det;
                b = (syz * sxx - sxz * sxy) / det;
            }
            else if (sxx + syy > 0)
            {
                a = sxz / (sxx + syy);
                b = syz / (sxx + syy);
            }
            else
            {
                // A single valid pixel, or all pixels at one point, removes only the mean.
                a = 0;
                b = 0;
            }

            // The plane is subtracted at every pixel of r, masked ones included; the masks are not
            // changed.
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* d = dst->Data + y * dst->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    d[x] = (float)(d[x] - (mz + a * (x - mx) + b * (y - my)));
                }
            }
        }

        // Mean of the valid pixels in the kernel window (clipped to roi); mask kept.
        public static unsafe void LowPassImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, int kernelWidth, int kernelHeight)
        {
            _WindowMean(src, srcMask, dst, dstMask, roi, kernelWidth, kernelHeight, false);
        }

        // src minus the mean of the valid pixels in the kernel window (clipped to roi); mask kept.
        public static unsafe void HighPassImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, int kernelWidth, int kernelHeight)
        {
            _WindowMean(src, srcMask, dst, dstMask, roi, kernelWidth, kernelHeight, true);
        }

        // Median of the valid pixels in the kernel window (clipped to roi); mask kept.
        public static unsafe void MedianImages(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, int kernelWidth, int kernelHeight)
        {
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            // _Heights turns masked pixels into NaN, so the window loops need not read the mask.
            float[] heights = _Heights(dst, dstMask, r);
            // The buffer is sized for a full kernel; windows clipped at the roi edge use fewer
            // slots.
            float[] window = new float[kernelWidth * kernelHeight];
            for (int y = 0; y < r.Height; y++)
            {
                _Span(y, kernelHeight, r.Height, out int top, out int bottom);
                for (int x = 0; x < r.Width; x++)
                {
                    // Masked pixels are skipped and keep the value copied from src.
                    if (float.IsNaN(heights[y * r.Width + x]))
                    {
                        continue;
                    }
                    _Span(x, kernelWidth, r.Width, out int left, out int right);
                    int count = 0;
                    // For a kernel of at least 1, the window contains the valid centre pixel, so
                    // count is at least 1.
                    for (int wy = top; wy <= bottom; wy++)
                    {
                        for (int wx = left; wx <= right; wx++)
                        {
                            float h = heights[wy * r.Width + wx];
                            if (!float.IsNaN(h))
                            {
                                window[count++] = h;
                            }
                        }
                    }
                    Array.Sort(window, 0, count);
                    // An even count takes the mean of the two middle values; for example, 1, 2, 4,
                    // 7 gives 3.
                    float median = count % 2 == 1 ? window[count / 2] : (window[count / 2 - 1] + window[count / 2]) / 2;
                    dst->Data[(r.Y + y) * dst->Width + r.X + x] = median;
                }
            }
        }

        private static unsafe void _HistogramNoise(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, float upperScan, float lowerScan, float threshold, bool fromTop)
        {
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            long[] bins = new long[K_HISTOGRAM_BINS];
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    // Masked pixels and heights outside [lowerScan, upperScan] get -1 and are not
                    // counted.
                    int bin = _Bin(dst->Data[y * dst->Width + x], dstMask->Data[y * dstMask->Width + x], upperScan, lowerScan);
                    if (bin >= 0)
                    {
                        bins[bin]++;
                    }
                }
            }

            // largest is 0 when nothing is counted. The first bin then meets threshold × 0, so
            // nothing is masked.
            long largest = 0;
            foreach (long count in bins)
            {
                largest = Math.Max(largest, count);
            }

            bool[] noise = new bool[K_HISTOGRAM_BINS];
            for (int i = 0; i < K_HISTOGRAM_BINS; i++)
            {
                // fromTop walks bins 99, 98, … and otherwise 0, 1, …; empty bins count as noise
                // too.
                int bin = fromTop ? K_HISTOGRAM_BINS - 1 - i : i;
                // The walk stops at the first bin reaching threshold × largest. For example, with
                // threshold 0.05 and largest 2000, bins under 100 are noise until one holds 100 or
                // more. A threshold above 1 marks every counted bin.
                if (bins[bin] >= threshold * largest)
                {
                    break;
                }
                noise[bin] = true;
            }

            // The second pass bins each pixel again with the same rule, so counting and masking
            // agree.
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    int bin = _Bin(dst->Data[y * dst->Width + x], dstMask->Data[y * dstMask->Width + x], upperScan, lowerScan);
                    if (bin >= 0 && noise[bin])
                    {
                        dstMask->Data[y * dstMask->Width + x] = K_MASKED;
                    }
                }
            }
        }

        private static int _Bin(float z, byte mask, float upperScan, float lowerScan)
        {
            // The test is written with ! so that NaN heights fail the range check.
            if (mask != 0 || !(z >= lowerScan && z <= upperScan))
            {
                return -1;
            }
            // This is reached only when upperScan equals lowerScan and z equals both; all such
            // pixels share bin 0, which avoids a division by zero.
            if (!(upperScan > lowerScan))
            {
                return 0;
            }
            // The range is divided in double. z == upperScan gives 100, which is clamped to 99;
            // for example, a range of 0–10 with z = 2.5 gives bin 25.
            return Math.Min((int)((z - lowerScan) / ((double)upperScan - lowerScan) * K_HISTOGRAM_BINS), K_HISTOGRAM_BINS - 1);
        }

        private static unsafe void _WindowMean(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi, int kernelWidth, int kernelHeight, bool highPass)
        {
            Rect r = _Copy(src, srcMask, dst, dstMask, roi);
            float[] heights = _Heights(dst, dstMask, r);
            // These are summed-area tables with an extra zero row and column in front, so i −
            // stride − 1 is never negative.
            int stride = r.Width + 1;
            double[] sums = new double[stride * (r.Height + 1)];
            int[] counts = new int[stride * (r.Height + 1)];
            for (int y = 0; y < r.Height; y++)
            {
                for (int x = 0; x < r.Width; x++)
                {
                    float h = heights[y * r.Width + x];
                    bool valid = !float.IsNaN(h);
                    int i = (y + 1) * stride + x + 1;
                    // sums[i] holds the sum of valid heights from (0,0) to (x,y) inclusive;
                    // counts[i] holds how many of them are valid.
                    sums[i] = (valid ? h : 0.0) + sums[i - 1] + sums[i - stride] - sums[i - stride - 1];
                    counts[i] = (valid ? 1 : 0) + counts[i - 1] + counts[i - stride] - counts[i - stride - 1];
                }
            }

            for (int y = 0; y < r.Height; y++)
            {
                _Span(y, kernelHeight, r.Height, out int top, out int bottom);
                for (int x = 0; x < r.Width; x++)
                {
                    float h = heights[y * r.Width + x];
                    if (float.IsNaN(h))
                    {
                        continue;
                    }
                    _Span(x, kernelWidth, r.Width, out int left, out int right);
                    // These are the corners of the inclusive window [left..right] × [top..bottom]
                    // in table coordinates.
                    int a = top * stride + left, b = top * stride + right + 1;
                    int c = (bottom + 1) * stride + left, d = (bottom + 1) * stride + right + 1;
                    // The divisor is at least 1 because the centre pixel is valid when the kernel
                    // is at least 1.
                    double mean = (sums[d] - sums[b] - sums[c] + sums[a]) / (counts[d] - counts[b] - counts[c] + counts[a]);
                    // Results are written back at the roi offset; masked pixels keep their copied
                    // height.
                    dst->Data[(r.Y + y) * dst->Width + r.X + x] = (float)(highPass ? h - mean : mean);
                }
            }
        }

        /// <summary>
        /// Returns a window of kernel pixels starting at center − kernel/2, clipped to [0, length −
        /// 1]. For example, center 0, kernel 5, length 10 gives 0..2; kernel 4 gives center −
        /// 2..center + 1, so even kernels reach one further to the left.
        /// </summary>
        private static void _Span(int center, int kernel, int length, out int first, out int last)
        {
            first = Math.Max(center - kernel / 2, 0);
            last = Math.Min(center - kernel / 2 + kernel - 1, length - 1);
        }

        /// <summary>
        /// Copies r into a packed array with NaN for masked pixels; the index y * r.Width + x is
        /// relative to r.
        /// </summary>
        private static unsafe float[] _Heights(ZMapData* zMap, MaskData* mask, Rect r)
        {
            float[] heights = new float[r.Width * r.Height];
            for (int y = 0; y < r.Height; y++)
            {
                for (int x = 0; x < r.Width; x++)
                {
                    bool valid = mask->Data[(r.Y + y) * mask->Width + r.X + x] == 0;
                    heights[y * r.Width + x] = valid ? zMap->Data[(r.Y + y) * zMap->Width + r.X + x] : float.NaN;
                }
            }
            return heights;
        }

        /// <summary>
        /// Clips roi to the smallest of all four buffers, then copies src heights and mask into
        /// dst. Callers must use the returned rect, not roi.
        /// </summary>
        private static unsafe Rect _Copy(ZMapData* src, MaskData* srcMask, ZMapData* dst, MaskData* dstMask, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(Math.Min(src->Width, srcMask->Width), Math.Min(dst->Width, dstMask->Width)),
                Math.Min(Math.Min(src->Height, srcMask->Height), Math.Min(dst->Height, dstMask->Height)));
            SurfaceProcessings.DsInit_Copy(src, dst, r);
            SurfaceProcessings.Mask_Copy(srcMask, dstMask, r);
            return r;
        }

        private static unsafe void _FitRuns(float* z, int zStep, byte* m, int mStep, int length)
        {
            // last is the previous valid index; -1 means none yet, so a leading masked run stays
            // masked.
            int last = -1;
            for (int i = 0; i < length; i++)
            {
                if (m[i * mStep] != 0)
                {
                    continue;
                }
                if (last >= 0 && i - last > 1)
                {
                    // For example, a = 1 at last = 2 and b = 4 at i = 5 give 2 at k = 3 and 3 at k
                    // = 4.
                    float a = z[last * zStep];
                    float b = z[i * zStep];
                    for (int k = last + 1; k < i; k++)
                    {
                        z[k * zStep] = (float)(a + (b - a) * (double)(k - last) / (i - last));
                        // Filled pixels become valid.
                        m[k * mStep] = 0;
                    }
                }
                last = i;
            }
        }
    }
}
