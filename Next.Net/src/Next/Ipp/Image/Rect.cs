using System;

namespace Next.Ipp.Image
{
    public struct Rect
    {
        public Rect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X;
        public int Y;
        public int Width;
        public int Height;

        internal Rect Clip(int width, int height)
        {
            int left = Math.Max(X, 0);
            int top = Math.Max(Y, 0);
            int right = Math.Min(X + Width, width);
            int bottom = Math.Min(Y + Height, height);
            return new Rect(left, top, Math.Max(right - left, 0), Math.Max(bottom - top, 0));
        }
    }
}
