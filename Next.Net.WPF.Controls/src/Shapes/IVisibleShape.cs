/*
 * Declares a shape exposing geometry with settable stroke, thickness and fill, plus the
 * drawing-state steps controls move through.
 */
using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.Shapes
{
    public interface IVisibleShape
    {
        Geometry Geometry { get; }
        Brush Stroke { get; set; }
        double StrokeThickness { get; set; }
        Brush Fill { get; set; }
    }

    public enum eDrawStates
    {
        Begin,
        OnDrawing,
        End,
        TBegin,
        TSec,
        TThir,
        TEnd
    }


}
