using Next.Ipp.Image;

namespace Next.Net.Surfaces
{
    public class FillIns
    {
    }
}
