// Stand-in for the DevExpress.Xpf.Charts types that beldeVan's chart code uses (DevExpress WPF, not served).
// The chart itself is beldeVan's SeriesViewer: it hands these types what it has drawn (its constant lines,
// its plot area and its axis ranges), and they answer from that.
namespace DevExpress.Xpf.Charts
{
    using System.Windows;
    using System.Windows.Controls;

    public class ChartControl : Control
    {
    }

    public class ConstantLine
    {
        public object Value { get; set; }
    }

    public class ChartHitInfo
    {
        public ChartHitInfo(ConstantLine constantLine)
        {
            ConstantLine = constantLine;
        }

        public ConstantLine ConstantLine { get; private set; }

        public bool InConstantLine => ConstantLine != null;
    }

    public class DiagramCoordinates
    {
        public DiagramCoordinates(double numericArgument)
        {
            NumericArgument = numericArgument;
        }

        public double NumericArgument { get; private set; }
    }

    public class XYDiagram2D
    {
        private readonly Rect _plotArea;
        private readonly double _minArgument, _maxArgument;

        public XYDiagram2D(Rect plotArea, double minArgument, double maxArgument)
        {
            _plotArea = plotArea;
            _minArgument = minArgument;
            _maxArgument = maxArgument;
        }

        public DiagramCoordinates PointToDiagram(Point point)
        {
            return new DiagramCoordinates(
                _minArgument + (point.X - _plotArea.Left) / _plotArea.Width * (_maxArgument - _minArgument));
        }
    }
}
