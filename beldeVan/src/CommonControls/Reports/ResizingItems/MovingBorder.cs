/*
 * A Thumb placed inside a report entry that moves the whole entry while dragged, by adding each
 * drag delta to the entry's FixedPage.Left and Top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace beldeVan.CommonControls.Reports.ResizingItems
{
    public class MovingBorder : Thumb
    {
        public MovingBorder()
        {
            DragDelta += MovingBorder_DragDelta;
        }

        private void MovingBorder_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Starts at the logical parent and climbs visual parents; the thumb must sit inside a
            // ReportItemControl, since the loop only stops at one.
            DependencyObject parent = this.Parent;
            while (!(parent is ReportItemControl))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            ReportItemControl item = parent as ReportItemControl;

            // The offsets go on the entry, not on this thumb.
            FixedPage.SetLeft(item, FixedPage.GetLeft(item) + e.HorizontalChange);
            FixedPage.SetTop(item, FixedPage.GetTop(item) + e.VerticalChange);
        }

    }
}
