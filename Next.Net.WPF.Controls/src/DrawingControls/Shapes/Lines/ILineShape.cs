/*
 * Declares a read-only line segment given by its start and end points.
 */
using System.Windows;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Lines
{
    public interface ILineShape
    {
        Point Start { get; }
        Point End { get; }
    }
}
