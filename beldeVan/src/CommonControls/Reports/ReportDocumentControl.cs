/*
 * A Control that builds a printable report as a FlowDocument taken from its template, with the
 * page sized to A4 and printed through the template's FlowDocumentPageViewer. Each entry object
 * becomes a FrameworkElement from ItemsTemplate or ItemsTemplateSelector, takes the entry as its
 * DataContext, and is wrapped in a BlockUIContainer appended to the document. When the
 * DataContext, a WorkSheet, changes, and once more when the template is applied, the document is
 * cleared and rebuilt in a fixed order: the surface first, then each profile followed by its
 * methods. OnApplyTemplate must run before AddItem works, because _flowDocument is only set there.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ViewModel.Command;
using ViewModel.Commons;
using ViewModel.Profiles;
using ViewModel.Profiles.Methods;
using ViewModel.WorkSheets;

namespace beldeVan.CommonControls.Reports
{
    public class ReportDocumentControl : Control
    {
        /// <summary>
        /// Inches per millimetre (1/25.4).
        /// </summary>
        public const double K_MM_TO_INCH = 0.03937;
        /// <summary>
        /// WPF device-independent units per inch, used to turn inch sizes into page units.
        /// </summary>
        public const double K_96DPI = 96.0;
        /// <summary>
        /// A4(放置方式)宽度，单位（mm）
        /// </summary>
        public const double K_A4_WIDTH_MM = 210;
        /// <summary>
        /// A4(放置方式)长度(高度)，单位(mm)
        /// </summary>
        public const double K_A4_HEIGHT_MM = 297;

        /// <summary>
        /// A4(放置方式)宽度，单位（inch）
        /// </summary>
        public const double K_A4_WIDTH_INCH = 8.2677;
        /// <summary>
        /// A4(放置方式)长度(高度)，单位(inch)
        /// </summary>
        public const double K_A4_HEIGHT_INCH = 11.69289;

        /// <summary>
        /// Viewer from the template that PrintCommand prints.
        /// </summary>
        private FlowDocumentPageViewer _viewer;

        #region ItemsSource

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ReportDocumentControl),
                                        new FrameworkPropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region ItemsTemplate
        public static readonly DependencyProperty ItemsTemplateProperty =
            DependencyProperty.Register("ItemsTemplate", typeof(DataTemplate), typeof(ReportDocumentControl),
                                        new FrameworkPropertyMetadata(null));

        public DataTemplate ItemsTemplate
        {
            get { return (DataTemplate)GetValue(ItemsTemplateProperty); }
            set { SetValue(ItemsTemplateProperty, value); }
        }

        #endregion

        #region ItemsTemplateSelecgtor
        public static readonly DependencyProperty ItemsTemplateSelectorProperty =
            DependencyProperty.Register("ItemsTemplateSelector", typeof(DataTemplateSelector), typeof(ReportDocumentControl),
                                        new FrameworkPropertyMetadata(null));

        public DataTemplateSelector ItemsTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemsTemplateSelectorProperty); }
            set { SetValue(ItemsTemplateSelectorProperty, value); }
        }

        #endregion

        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.Register("SelectionBrush", typeof(Brush), typeof(ReportDocumentControl),
                                        new PropertyMetadata(null));

        public Brush SelectionBrush
        {
            get { return (Brush)GetValue(SelectionBrushProperty); }
            set { SetValue(SelectionBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectionOpacityProperty =
            DependencyProperty.Register("SelectionOpacity", typeof(double), typeof(ReportDocumentControl),
                                        new PropertyMetadata(0d));

        public double SelectionOpacity
        {
            get { return (double)GetValue(SelectionOpacityProperty); }
            set { SetValue(SelectionOpacityProperty, value); }
        }

        /// <summary>
        /// Document from the template that receives every entry block; null until OnApplyTemplate.
        /// </summary>
        private FlowDocument _flowDocument { get; set; }

        /// <summary>
        /// Runs AddItem with the command parameter and is always executable.
        /// </summary>
        public ICommand AddCommand { get; private set; }

        #region PrintCommand
        /// <summary>
        /// Set privately in OnApplyTemplate, so it stays null until the template is applied.
        /// </summary>
        public static readonly DependencyProperty PrintCommandProperty =
                    DependencyProperty.Register("PrintCommand", typeof(ICommand), typeof(ReportDocumentControl), new PropertyMetadata(null));

        /// <summary>
        /// 打印指令
        /// </summary>
        public ICommand PrintCommand
        {
            get { return (ICommand)GetValue(PrintCommandProperty); }
            private set { SetValue(PrintCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// 表格项控件集合
        /// </summary>
        public Collection<ReportItemControl> ItemControls { get; private set; } =
            new Collection<ReportItemControl>();

        public ReportDocumentControl()
        {
            DataContextChanged += this.ReportDocumentControl_DataContextChanged;

            AddCommand = new Command(x =>
            {
                AddItem(x);
            }, x => true);
        }

        /// <summary>
        /// 根据工作表重新生成所有条目
        /// </summary>
        private void ReportDocumentControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hard cast: a non-WorkSheet DataContext throws InvalidCastException, while null
            // passes and skips the rebuild.
            var work = (WorkSheet)this.DataContext;
            if (work != null && _flowDocument != null)
            {
                // Clearing first keeps a rebuild from duplicating entries already in the document.
                RemoveItems();

                AddItem(work.Surface);
                foreach (var item in work.Profiles)
                {
                    AddItem(item);

                    foreach (var method in item.Methods)
                    {
                        AddItem(method);
                    }
                }
            }
        }

        /// <summary>
        /// 适用模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must name its elements "_documentViewer" and "_flowDocument"; otherwise
            // _flowDocument is null and the next line throws.
            _viewer = Template.FindName("_documentViewer", this) as FlowDocumentPageViewer;
            _flowDocument = Template.FindName("_flowDocument", this) as FlowDocument;

            // A4 in page units: 11.69289 × 96 ≈ 1122.5 high and 8.2677 × 96 ≈ 793.7 wide.
            _flowDocument.PageHeight = K_A4_HEIGHT_INCH * K_96DPI;
            _flowDocument.PageWidth = K_A4_WIDTH_INCH * K_96DPI;
            // One column as wide as the page keeps the document from flowing into several columns.
            _flowDocument.ColumnWidth = _flowDocument.PageWidth;
            // Builds the content when the DataContext was set before the template existed, since
            // the change handler skipped it then; the handler ignores its event arguments.
            ReportDocumentControl_DataContextChanged(this, default(DependencyPropertyChangedEventArgs));

            PrintCommand = new Command(x =>
            {
                _viewer.Print();
            }, x => true);
        }

        /// <summary>
        /// 添加一个条目
        /// </summary>
        /// <param name="item">条目</param>
        public void AddItem(object item)
        {
            // The selector is consulted first, but a non-null ItemsTemplate overrides its choice.
            DataTemplate template = null;
            if (ItemsTemplateSelector != null)
            {
                template = ItemsTemplateSelector.SelectTemplate(item, this);
            }
            if (ItemsTemplate != null)
            {
                template = ItemsTemplate;
            }

            if (template == null)
            {
                // Having neither a template nor a selector result is an error rather than a silent
                // skip.
                throw new NotImplementedException("Not implemented when template is null");
            }

            // LoadContent creates a fresh element tree on each call, so every entry gets its own
            // element.
            FrameworkElement element = template.LoadContent() as FrameworkElement;
            if (element == null)
            {
                throw new NotImplementedException("Not implemented when loaded content is null, Must be framework Element");
            }
            // Bindings inside the template resolve against the entry passed in.
            element.DataContext = item;
            var container = new BlockUIContainer
            {
                Margin = new Thickness(5, 5, 5, 5),
                Padding = new Thickness(0, 0, 0, 0),
                Child = element
            };

            // Blocks are appended at the end, so the order of AddItem calls is the order on the
            // page.
            _flowDocument.Blocks.Add(container);
        }

        /// <summary>
        /// 移除所有条目
        /// </summary>
        public void RemoveItems()
        {
            // Does nothing before the template has been applied.
            if (_flowDocument != null)
                _flowDocument.Blocks.Clear();
        }

        /// <summary>
        /// This override and the layout overrides below only delegate to the base class.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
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
