/*
 * Marks an object that holds a surface which can be replaced.
 */
namespace ViewModel.Commons
{
    public interface ISurfaceTask
    {
        Next.Net.Surface Surface { get; set; }
    }
}
