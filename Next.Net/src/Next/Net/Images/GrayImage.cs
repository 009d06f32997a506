using Next.Ipp.Image;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Next.Net.Images
{
    public class GrayImage
    {
        private readonly int _width;
        private readonly int _height;
        private readonly byte[] _pixels;
        private GCHandle _pixelsHandle;
        private readonly IntPtr _grayData;

        public unsafe GrayImage(Size size)
        {
            _width = size.Width;
            _height = size.Height;
            _pixels = new byte[_width * _height];
            _pixelsHandle = GCHandle.Alloc(_pixels, GCHandleType.Pinned);

            _grayData = Marshal.AllocHGlobal(sizeof(MaskData));
            MaskData* grayData = (MaskData*)_grayData;
            grayData->Data = (byte*)_pixelsHandle.AddrOfPinnedObject();
            grayData->Width = _width;
            grayData->Height = _height;
        }

        ~GrayImage()
        {
            Marshal.FreeHGlobal(_grayData);
            if (_pixelsHandle.IsAllocated)
            {
                _pixelsHandle.Free();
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

        public unsafe MaskData* _gray
        {
            get { return (MaskData*)_grayData; }
        }

        public byte At(int x, int y)
        {
            return _pixels[y * _width + x];
        }
    }
}
