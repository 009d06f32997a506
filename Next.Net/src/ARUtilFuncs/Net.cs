using Next.Ipp.Image;
using System.Drawing;

namespace ARUtilFuncs
{
    public static class Net
    {
        public static Rect Conv_Rectangle_To_Rect(Rectangle rectangle)
        {
            return new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
