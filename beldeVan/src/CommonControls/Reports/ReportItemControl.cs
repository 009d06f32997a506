/*
 * A ContentControl for a report entry that can be dragged around a fixed page. Its template's
 * Thumb named "PART_ThumbMoving" shifts the control's FixedPage.Left and Top attached values by
 * each drag delta. The static constructor points the default style key at this type, so its theme
 * style supplies that template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace beldeVan.CommonControls.Reports
{
    public class ReportItemControl : ContentControl
    {
        private Thumb _movingThumb;
        private ContentPresenter _contentPresenter;

        /// <summary>
        /// Builds a sealed template with no visual tree.
        /// </summary>
        private static ControlTemplate _CreateDefaultControlTemplate()
        {
            ControlTemplate controlTemplate = new ControlTemplate
            {
                VisualTree = null
            };
            // Sealing makes the template immutable.
            controlTemplate.Seal();

            return controlTemplate;
        }

        static ReportItemControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReportItemControl),
                new FrameworkPropertyMetadata(typeof(ReportItemControl)));
        }

        /// <summary>
        /// On Apply Template
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();



            // The template must contain a Thumb named "PART_ThumbMoving"; otherwise the next line
            // throws NullReferenceException.
            _movingThumb = Template.FindName("PART_ThumbMoving", this) as Thumb;
            _movingThumb.DragDelta += _movingThumb_DragDelta;

            _contentPresenter = Template.FindName("_contentPresenter", this) as ContentPresenter;
        }

        /// <summary>
        /// MovingThumbChange
        /// </summary>
        void _movingThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Offsets accumulate: a Left of 10 with HorizontalChange 4 becomes 14.
            FixedPage.SetLeft(this, FixedPage.GetLeft(this) + e.HorizontalChange);
            FixedPage.SetTop(this, FixedPage.GetTop(this) + e.VerticalChange);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }
    }
}
