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
        public DiagramCoordinates(double numericArgument, double numericValue)
        {
            NumericArgument = numericArgument;
            NumericValue = numericValue;
        }

        public double NumericArgument { get; private set; }

        public double NumericValue { get; private set; }
    }

    public class XYDiagram2D
    {
        private readonly Rect _plotArea;
        private readonly double _minArgument, _maxArgument, _minValue, _maxValue;

        public XYDiagram2D(Rect plotArea, double minArgument, double maxArgument, double minValue, double maxValue)
        {
            _plotArea = plotArea;
            _minArgument = minArgument;
            _maxArgument = maxArgument;
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public DiagramCoordinates PointToDiagram(Point point)
        {
            return new DiagramCoordinates(
                _minArgument + (point.X - _plotArea.Left) / _plotArea.Width * (_maxArgument - _minArgument),
                _maxValue - (point.Y - _plotArea.Top) / _plotArea.Height * (_maxValue - _minValue));
        }
    }
}
