namespace beldeVan.ContentControls.Analysis.PeakCounts
{
  using DevExpress.Xpf.Charts;

  /// <summary>
  /// Interface of the Chart Series that can be moved by mouse.
  /// </summary>
  public interface IMovableChartItem
  {
    /// <summary>
    /// Gets the chart control.
    /// </summary>
    ChartControl Owner { get; }
  }
}
