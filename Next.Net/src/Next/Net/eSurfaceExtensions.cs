/*
 * Lists surface file kinds, with Invalid as the default zero value.
 */
namespace Next.Net
{
    public enum eSurfaceExtensions
    {
        Invalid,
        Surf,
        Sur,
        Csv,
        Ply,
        Obj
    }
}
