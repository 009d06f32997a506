/*
 * Declares twenty-one delegate types for mouse and preview-mouse interactions, all with the
 * signature (object item, SeriesViewerEventArgs e), so a method written for one fits every other.
 * They are still distinct types. An instance of one cannot be assigned or cast to another, and has
 * to be wrapped instead, for example new OnMouseUp(down.Invoke) where down is an OnMouseDown.
 */
namespace beldeVan.CommonControls
{
  /// <summary>
  /// Because each delegate returns void, a multicast combination invokes its handlers in order and
  /// gives no result back to the caller.
  /// </summary>
  public delegate void OnMouseDoubleClick(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseDown(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseEnter(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseEvent(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseLeave(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseLeftButtonDown(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseLeftButtonUp(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseMove(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseRightButtonDown(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseRightButtonUp(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseUp(object item, SeriesViewerEventArgs e);
  public delegate void OnMouseWheel(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseDoubleClick(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseDown(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseLeftButtonDown(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseLeftButtonUp(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseMove(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseRightButtonDown(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseRightButtonUp(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseUp(object item, SeriesViewerEventArgs e);
  public delegate void OnPreviewMouseWheel(object item, SeriesViewerEventArgs e);
}
