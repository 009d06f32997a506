using System;
using System.Collections.Generic;

namespace Next.Ipp.Image
{
    public static class SurfaceProcessings
    {
        private const byte K_MASKED = 255;

        // Masked in either → masked in dst.
        public static unsafe void Mask_Add(MaskData* src, MaskData* srcDst, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(src->Width, srcDst->Width), Math.Min(src->Height, srcDst->Height));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                byte* s = src->Data + y * src->Width;
                byte* d = srcDst->Data + y * srcDst->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (s[x] != 0)
                    {
                        d[x] = K_MASKED;
                    }
                }
            }
        }

        // dst += src where dst is valid.
        public static unsafe void DsArith_Add(ZMapData* src, ZMapData* srcDst, MaskData* dstMask, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(src->Width, Math.Min(srcDst->Width, dstMask->Width)), Math.Min(src->Height, Math.Min(srcDst->Height, dstMask->Height)));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* s = src->Data + y * src->Width;
                float* d = srcDst->Data + y * srcDst->Width;
                byte* m = dstMask->Data + y * dstMask->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (m[x] == 0)
                    {
                        d[x] += s[x];
                    }
                }
            }
        }

        // z = value where masked.
        public static unsafe void Mask_SetValue(ZMapData* zMap, MaskData* mask, float value, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(zMap->Width, mask->Width), Math.Min(zMap->Height, mask->Height));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* z = zMap->Data + y * zMap->Width;
                byte* m = mask->Data + y * mask->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (m[x] != 0)
                    {
                        z[x] = value;
                    }
                }
            }
        }

        // dst mask = src mask.
        public static unsafe void Mask_Copy(MaskData* src, MaskData* dst, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(src->Width, dst->Width), Math.Min(src->Height, dst->Height));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                Buffer.MemoryCopy(src->Data + y * src->Width + r.X, dst->Data + y * dst->Width + r.X, r.Width, r.Width);
            }
        }

        // dst heights = src heights.
        public static unsafe void DsInit_Copy(ZMapData* src, ZMapData* dst, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(src->Width, dst->Width), Math.Min(src->Height, dst->Height));
            long bytes = (long)r.Width * sizeof(float);
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                Buffer.MemoryCopy(src->Data + y * src->Width + r.X, dst->Data + y * dst->Width + r.X, bytes, bytes);
            }
        }

        // 255 where the height compares true with the threshold, else 0.
        public static unsafe void Binarization(ZMapData* src, MaskData* dst, Rect roi, float threshold, eComparison comparison)
        {
            Rect r = roi.Clip(Math.Min(src->Width, dst->Width), Math.Min(src->Height, dst->Height));
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* s = src->Data + y * src->Width;
                byte* d = dst->Data + y * dst->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    bool set;
                    switch (comparison)
                    {
                        case eComparison.Less: set = s[x] < threshold; break;
                        case eComparison.LessEqual: set = s[x] <= threshold; break;
                        case eComparison.Equal: set = s[x] == threshold; break;
                        case eComparison.GreaterEqual: set = s[x] >= threshold; break;
                        case eComparison.Greater: set = s[x] > threshold; break;
                        default: throw new ArgumentOutOfRangeException(nameof(comparison));
                    }
                    d[x] = set ? (byte)255 : (byte)0;
                }
            }
        }

        // Mean over valid pixels.
        public static unsafe float ds_Mean(ZMapData* src, MaskData* mask, Rect roi)
        {
            ds_MeanStdDev(src, mask, roi, out double mean, out _);
            return (float)mean;
        }

        // Mean and population standard deviation over valid pixels.
        public static unsafe void ds_MeanStdDev(ZMapData* src, MaskData* mask, Rect roi, out double mean, out double stdDev)
        {
            Rect r = roi.Clip(Math.Min(src->Width, mask->Width), Math.Min(src->Height, mask->Height));
            double sum = 0.0;
            long count = 0;
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* s = src->Data + y * src->Width;
                byte* m = mask->Data + y * mask->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (m[x] == 0)
                    {
                        sum += s[x];
                        count++;
                    }
                }
            }
            mean = sum / count;
            double squares = 0.0;
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* s = src->Data + y * src->Width;
                byte* m = mask->Data + y * mask->Width;
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (m[x] == 0)
                    {
                        double d = s[x] - mean;
                        squares += d * d;
                    }
                }
            }
            stdDev = Math.Sqrt(squares / count);
        }

        // Each masked pixel gets the mean of its row and column interpolations that exist, and becomes valid.
        public static unsafe void LinearFillIn(ZMapData* zMap, MaskData* mask, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(zMap->Width, mask->Width), Math.Min(zMap->Height, mask->Height));
            int count = r.Width * r.Height;
            double[] sum = new double[count];
            byte[] found = new byte[count];

            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                _InterpolateRuns(zMap->Data + y * zMap->Width + r.X, 1, mask->Data + y * mask->Width + r.X, 1, r.Width,
                    sum, found, (y - r.Y) * r.Width, 1);
            }
            for (int x = r.X; x < r.X + r.Width; x++)
            {
                _InterpolateRuns(zMap->Data + r.Y * zMap->Width + x, zMap->Width, mask->Data + r.Y * mask->Width + x, mask->Width, r.Height,
                    sum, found, x - r.X, r.Width);
            }

            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    int i = (y - r.Y) * r.Width + (x - r.X);
                    if (found[i] > 0)
                    {
                        zMap->Data[y * zMap->Width + x] = (float)(sum[i] / found[i]);
                        mask->Data[y * mask->Width + x] = 0;
                    }
                }
            }
        }

        // Each masked run in a row between valid pixels is filled by the quadratic through the two bordering valid pixels and the next valid pixel beyond one of them; linear where there is none.
        public static unsafe void FarinFill(ZMapData* zMap, MaskData* mask, Rect roi)
        {
            Rect r = roi.Clip(Math.Min(zMap->Width, mask->Width), Math.Min(zMap->Height, mask->Height));
            List<int> valid = new List<int>();
            for (int y = r.Y; y < r.Y + r.Height; y++)
            {
                float* z = zMap->Data + y * zMap->Width;
                byte* m = mask->Data + y * mask->Width;

                valid.Clear();
                for (int x = r.X; x < r.X + r.Width; x++)
                {
                    if (m[x] == 0)
                    {
                        valid.Add(x);
                    }
                }

                for (int v = 0; v + 1 < valid.Count; v++)
                {
                    int x1 = valid[v];
                    int x2 = valid[v + 1];
                    if (x2 - x1 < 2)
                    {
                        continue;
                    }

                    int x0 = v > 0 ? valid[v - 1] : (v + 2 < valid.Count ? valid[v + 2] : -1);
                    for (int x = x1 + 1; x < x2; x++)
                    {
                        double t = (double)(x - x1) / (x2 - x1);
                        double value = z[x1] + (z[x2] - z[x1]) * t;
                        if (x0 >= 0)
                        {
                            value = _Lagrange(x, x0, z[x0], x1, z[x1], x2, z[x2]);
                        }
                        z[x] = (float)value;
                        m[x] = 0;
                    }
                }
            }
        }

        private static unsafe void _InterpolateRuns(float* z, int zStep, byte* m, int mStep, int length, double[] sum, byte[] found, int start, int step)
        {
            int last = -1;
            for (int i = 0; i < length; i++)
            {
                if (m[i * mStep] != 0)
                {
                    continue;
                }
                if (last >= 0 && i - last > 1)
                {
                    float a = z[last * zStep];
                    float b = z[i * zStep];
                    for (int k = last + 1; k < i; k++)
                    {
                        int index = start + k * step;
                        sum[index] += a + (b - a) * (double)(k - last) / (i - last);
                        found[index]++;
                    }
                }
                last = i;
            }
        }

        private static double _Lagrange(double x, double x0, double z0, double x1, double z1, double x2, double z2)
        {
            return z0 * (x - x1) * (x - x2) / ((x0 - x1) * (x0 - x2))
                 + z1 * (x - x0) * (x - x2) / ((x1 - x0) * (x1 - x2))
                 + z2 * (x - x0) * (x - x1) / ((x2 - x0) * (x2 - x1));
        }
    }
}
