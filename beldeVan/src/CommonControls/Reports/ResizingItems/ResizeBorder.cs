/*
 * A Thumb on an edge or corner of a report entry that resizes the entry while dragged, with its
 * own VerticalAlignment and HorizontalAlignment choosing which edges move. Top and Left moves
 * shift the entry's FixedPage position and shrink the size by the same amount, so the opposite
 * edge stays put. Bottom and Right only change the size. Each change is capped so the size does
 * not fall below MinHeight or MinWidth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace beldeVan.CommonControls.Reports.ResizingItems
{
    public class ResizeBorder : Thumb
    {
        public ResizeBorder()
        {
            DragDelta += ResizeBorder_DragDelta;
        }


        void ResizeBorder_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DependencyObject parent = this.Parent;
            // Precondition: the thumb must sit inside a ReportItemControl, since the loop only
            // stops at one.
            while (!(parent is ReportItemControl))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            ReportItemControl item = parent as ReportItemControl;

            double verChange;
            double delt;
            switch (VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    // With ActualHeight 100, MinHeight 20 and a 90-unit drag down, the change is
                    // capped at 80: Top moves by 80 and the height becomes 20.
                    verChange = Math.Min(e.VerticalChange, item.ActualHeight - item.MinHeight);

                    FixedPage.SetTop(item, FixedPage.GetTop(item) + verChange);
                    item.Height = item.ActualHeight - verChange;
                    break;
                case VerticalAlignment.Bottom:
                    // Negated because dragging the bottom edge down (positive change) grows the
                    // height: a change of 10 gives delt −10 and 10 more height.
                    delt = Math.Min(-e.VerticalChange, item.ActualHeight - item.MinHeight);

                    item.Height = item.ActualHeight - delt;

                    break;
                // Stretch or Center alignment leaves the height unchanged.
                default:
                    break;
            }

            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // Same rule as the top edge: the left edge moves right by at most ActualWidth
                    // − MinWidth, and the width shrinks by the same amount.
                    delt = Math.Min(e.HorizontalChange, item.ActualWidth - item.MinWidth);

                    FixedPage.SetLeft(item, FixedPage.GetLeft(item) + delt);
                    item.Width = item.ActualWidth - delt;
                    break;
                case HorizontalAlignment.Right:
                    // Dragging the right edge right grows the width; dragging it left shrinks the
                    // width no further than MinWidth.
                    delt = Math.Min(-e.HorizontalChange, item.ActualWidth - item.MinWidth);

                    item.Width = item.ActualWidth - delt;

                    break;
                default:
                    break;
            }
        }

    }
}
