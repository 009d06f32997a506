using Next.Ipp.Image;
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace Next.Net
{
    public class Surface : ICloneable
    {
        private readonly int _width;
        private readonly int _height;
        private readonly float[] _zMap;
        private readonly byte[] _mask;
        private GCHandle _zMapHandle;
        private GCHandle _maskHandle;
        private readonly IntPtr _zMapData;
        private readonly IntPtr _maskData;

        public unsafe Surface(int width, int height)
        {
            _width = width;
            _height = height;
            _zMap = new float[width * height];
            _mask = new byte[width * height];
            ResolutionX = 1.0;
            ResolutionY = 1.0;
            ResolutionZ = 1.0;

            _zMapHandle = GCHandle.Alloc(_zMap, GCHandleType.Pinned);
            _maskHandle = GCHandle.Alloc(_mask, GCHandleType.Pinned);

            _zMapData = Marshal.AllocHGlobal(sizeof(ZMapData));
            ZMapData* zMapData = (ZMapData*)_zMapData;
            zMapData->Data = (float*)_zMapHandle.AddrOfPinnedObject();
            zMapData->Width = width;
            zMapData->Height = height;

            _maskData = Marshal.AllocHGlobal(sizeof(MaskData));
            MaskData* maskData = (MaskData*)_maskData;
            maskData->Data = (byte*)_maskHandle.AddrOfPinnedObject();
            maskData->Width = width;
            maskData->Height = height;
        }

        ~Surface()
        {
            Marshal.FreeHGlobal(_zMapData);
            Marshal.FreeHGlobal(_maskData);
            if (_zMapHandle.IsAllocated)
            {
                _zMapHandle.Free();
            }
            if (_maskHandle.IsAllocated)
            {
                _maskHandle.Free();
            }
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public System.Drawing.Size Size
        {
            get { return new System.Drawing.Size(_width, _height); }
        }

        public float[] ZMap
        {
            get { return _zMap; }
        }

        public byte[] Mask
        {
            get { return _mask; }
        }

        internal double ResolutionX { get; set; }
        internal double ResolutionY { get; set; }
        internal double ResolutionZ { get; set; }

        public Point3D Resolution
        {
            get { return new Point3D(ResolutionX, ResolutionY, ResolutionZ); }
        }

        public float Max
        {
            get
            {
                float max = float.NegativeInfinity;
                bool found = false;
                for (int i = 0; i < _zMap.Length; i++)
                {
                    if (_mask[i] == 0)
                    {
                        max = Math.Max(max, _zMap[i]);
                        found = true;
                    }
                }
                return found ? max : float.NaN;
            }
        }

        public float Min
        {
            get
            {
                float min = float.PositiveInfinity;
                bool found = false;
                for (int i = 0; i < _zMap.Length; i++)
                {
                    if (_mask[i] == 0)
                    {
                        min = Math.Min(min, _zMap[i]);
                        found = true;
                    }
                }
                return found ? min : float.NaN;
            }
        }

        public float At(int x, int y)
        {
            return _zMap[_Index(x, y)];
        }

        public float At(System.Drawing.Point point)
        {
            return At(point.X, point.Y);
        }

        public bool IsMask(int x, int y)
        {
            return _mask[_Index(x, y)] != 0;
        }

        public bool IsMask(System.Drawing.Point point)
        {
            return IsMask(point.X, point.Y);
        }

        public object Clone()
        {
            Surface clone = new Surface(_width, _height);
            Array.Copy(_zMap, clone._zMap, _zMap.Length);
            Array.Copy(_mask, clone._mask, _mask.Length);
            clone.ResolutionX = ResolutionX;
            clone.ResolutionY = ResolutionY;
            clone.ResolutionZ = ResolutionZ;
            return clone;
        }

        public unsafe MaskData* _Mask()
        {
            return (MaskData*)_maskData;
        }

        public unsafe ZMapData* _ZMap()
        {
            return (ZMapData*)_zMapData;
        }

        public static Surface Open(string path)
        {
            return SurfaceFile.LoadSurface(path);
        }

        public static Surface FromStream(byte[] bytes)
        {
            return SurfaceFile.CreateSurfaceFromBytes(bytes);
        }

        public static byte[] ToStream(Surface surface, bool forceLegacy)
        {
            return SurfaceFile.GetSurfaceBytes(surface, forceLegacy);
        }

        public BitmapSource ToRGB()
        {
            if (_width == 0 || _height == 0)
            {
                return null;
            }

            int stride = _width * 3;
            byte[] pixels = new byte[stride * _height];
            float min = Min;
            float range = Max - min;

            for (int i = 0; i < _zMap.Length; i++)
            {
                if (_mask[i] != 0)
                {
                    continue;
                }
                double t = range > 0 ? (_zMap[i] - min) / range : 0.5;
                int p = (i / _width) * stride + (i % _width) * 3;
                _Ramp(t, out pixels[p + 2], out pixels[p + 1], out pixels[p]);
            }

            BitmapSource bitmap = BitmapSource.Create(_width, _height, 96, 96, PixelFormats.Bgr24, null, pixels, stride);
            bitmap.Freeze();
            return bitmap;
        }

        private static void _Ramp(double t, out byte r, out byte g, out byte b)
        {
            t = Math.Clamp(t, 0.0, 1.0) * 4.0;
            r = _Channel(t - 2.0);
            g = t < 2.0 ? _Channel(t) : _Channel(4.0 - t);
            b = _Channel(2.0 - t);
        }

        private static byte _Channel(double v)
        {
            return (byte)Math.Round(255.0 * Math.Clamp(v, 0.0, 1.0));
        }

        private int _Index(int x, int y)
        {
            return y * _width + x;
        }
    }
}
