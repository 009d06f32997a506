using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Charts;
using ViewModel.Profiles.Series;

namespace beldeVan.CommonControls
{
    /// <summary>
    /// Event data for a mouse action on a series viewer. All four values are set once in the
    /// constructor and are read-only afterwards.
    /// </summary>
    public class SeriesViewerEventArgs : EventArgs
    {
        public SeriesViewerEventArgs(ChartHitInfo hitInfo, MouseDevice mouse, XYDiagram2D xyDiagram, Point positionOnChart)
        {
            HitInfo = hitInfo;
            Mouse = mouse;
            XYDiagram = xyDiagram;
            PositionOnChart = positionOnChart;
        }

        /// <summary>
        /// Gets the chart element under the mouse.
        /// </summary>
        public ChartHitInfo HitInfo { get; private set; }

        public MouseDevice Mouse { get; private set; }

        public XYDiagram2D XYDiagram { get; private set; }

        public Point PositionOnChart { get; private set; }

        /// <summary>
        /// Returns the point of the series whose X is nearest the argument of the coordinates.
        /// </summary>
        public static ProfilePoint NearestPoint(ISeries series, DiagramCoordinates coordinates)
        {
            // Only X is compared, so Y plays no part. For points at X 1 and 4 and an argument of
            // 2, the point at X 1 wins. On a tie, the first point enumerated is kept.
            return series.MinBy(p => Math.Abs(p.X - coordinates.NumericArgument));
        }
    }
}
