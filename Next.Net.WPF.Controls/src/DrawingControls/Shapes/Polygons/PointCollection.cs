/*
 * Declares an empty generic type with no members or behavior.
 */
namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons
{
    public class PointCollection<T>
    {
    }
}
