/*
 * A ListBox that shows a FilterCollection and lets the user add a copy of a listed filter to the
 * current worksheet by double-clicking it. Setting the Filters property pushes the new collection
 * straight into ItemsSource through its change callback. On double-click, the handler climbs the
 * visual tree to the enclosing UcPreProcessing and takes its WorkSheet from DataContext. It then
 * appends a Clone() of the selected FilterViewModel while a wait indicator is shown. Private
 * helpers reorder Filters by drop position, add clones of a dropped set according to
 * SelectionMode, and search the visual tree for an ancestor of a given type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using ViewModel.Filters;

namespace beldeVan.CommonControls
{
    public class FilterBoxControl : ListBox
    {
        private bool _isDragging = false;

        #region IsMoveIndex 属性
        /// <summary>
        /// 属性移动
        /// </summary>
        public static readonly DependencyProperty IsMoveIndexingProperty =
            DependencyProperty.Register("IsMoveIndexing", typeof(bool), typeof(FilterBoxControl));

        /// <summary>
        /// 属性移动
        /// </summary>
        public bool IsMoveIndexing
        {
            get { return (bool)GetValue(IsMoveIndexingProperty); }
            set { SetValue(IsMoveIndexingProperty, value); }
        }
        #endregion


        #region Filters 属性

        public static readonly DependencyProperty FiltersProperty =
            DependencyProperty.Register("Filters", typeof(FilterCollection), typeof(FilterBoxControl),
                                        new PropertyMetadata(null, _OnFiltersChanged));

        /// <summary>
        /// Casts the sender to ListBox and mirrors the new value into ItemsSource; a value that is
        /// not a FilterCollection, or null, leaves ItemsSource null and empties the list.
        /// </summary>
        private static void _OnFiltersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var o = sender as ListBox;
            o.ItemsSource = e.NewValue as FilterCollection;
        }

        /// <summary>
        /// Filter being reordered; _MoveIndex looks up its current position in Filters, and if it
        /// is null or absent IndexOf gives -1 and nothing moves.
        /// </summary>
        private FilterViewModel _indexMoveFilter { get; set; }

        /// <summary>
        /// 筛选器集合
        /// </summary>
        public FilterCollection Filters
        {
            get { return GetValue(FiltersProperty) as FilterCollection; }
            set { SetValue(FiltersProperty, value); }
        }
        #endregion

        /// <summary>
        /// 删除许可
        /// </summary>
        public bool CanDelete { get; set; }

        /// <summary>
        /// 注册鼠标左键双击以增加选定的滤波器
        /// </summary>
        public FilterBoxControl()
        {
            // The sender is cast back to FilterBoxControl, so the handler reads the selection of
            // the box that raised the event.
            MouseDoubleClick += (o, e) =>
            {
                var obox = o as FilterBoxControl;
                // Double-clicks do nothing when nothing is selected or in the box named
                // "AdaptedFilterBox".
                if (obox.SelectedItem != null && obox.Name != "AdaptedFilterBox")
                {

                    //1 获取流程
                    DependencyObject parent = obox.Parent;
                    // Precondition: the box must sit inside a UcPreProcessing, because this loop
                    // stops only when it reaches one.
                    do
                    {
                        parent = VisualTreeHelper.GetParent(parent);
                    } while (!(parent is ContentControls.PreProcessings.UcPreProcessing));

                    //2 获取预处理对象
                    var wsheet =
                        (parent as ContentControls.PreProcessings.UcPreProcessing).
                            DataContext as ViewModel.WorkSheets.WorkSheet;
                    // Returns before the wait indicator is created when the DataContext is not a
                    // WorkSheet.
                    if (wsheet == null) return;

                    //3 增加预处理滤波器
                    var splash = SplashScreenManager.CreateWaitIndicator(new DXSplashScreenViewModel(), true);
                    splash.Show();

                    // Adds the result of Clone() on the selected item, not the item held by this
                    // list.
                    wsheet.Filters.Add((obox.SelectedItem as FilterViewModel).Clone());

                    SplashScreenManager.CloseAll();
                }
            };
        }

        #region semi-impletentation of dragdrop
        /// <summary>
        /// Finds the drop target by hit-testing the pointer position and climbing to the
        /// ListBoxItem under it, then moves _indexMoveFilter there.
        /// </summary>
        private void _MoveIndex(object o, System.Windows.DragEventArgs e, IDataObject data)
        {
            int insertIndex = -1;
            int indexing = -1;

            ListBox listBox = o as ListBox;
            Point pt = e.GetPosition(listBox);
            ListBoxItem item = _FindAncestor<ListBoxItem>(listBox.InputHitTest(pt) as DependencyObject);
            // First data format whose payload is a DockPanel, else null.
            var models =
                data.GetFormats().Where(x => data.GetData(x) is DockPanel).Select(
                    x => data.GetData(x) as DockPanel).FirstOrDefault();

            // Dropping below the last item targets the last index: with 5 items, insertIndex is 4.
            if (item == null)
                insertIndex = listBox.Items.Count - 1;
            else
                insertIndex = listBox.Items.IndexOf(item.Content);

            // Only single-selection boxes reorder; in other modes the drop moves nothing.
            if (SelectionMode == SelectionMode.Single)
            {
                indexing = Filters.IndexOf(_indexMoveFilter);
                // Skips the move when the filter is not in Filters or is already at the target
                // index.
                if (indexing > -1 && indexing != insertIndex)
                    Filters.Move(indexing, insertIndex);
            }
        }

        /// <summary>
        /// Adds clones to Filters according to SelectionMode; Extended mode has no case and adds
        /// nothing.
        /// </summary>
        private void _AddFilter(IEnumerable<FilterViewModel> collection)
        {
            switch (SelectionMode)
            {
                case SelectionMode.Single:
                    // Only the first element is cloned; an empty collection yields null from
                    // FirstOrDefault, and calling Clone on it throws NullReferenceException.
                    Filters.Add(collection.FirstOrDefault().Clone());
                    break;
                case SelectionMode.Multiple:
                    foreach (var item in collection)
                    {
                        Filters.Add(item.Clone());
                    }
                    break;
            }
        }

        /// <summary>
        /// Tests the starting object itself before climbing, so an object of type TAncestor is
        /// returned unchanged; returns null after passing the visual root.
        /// </summary>
        private static TAncestor _FindAncestor<TAncestor>(DependencyObject dependencyObject)
            where TAncestor : DependencyObject
        {
            do
            {
                if (dependencyObject is TAncestor)
                    return (TAncestor)dependencyObject;

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
            while (dependencyObject != null);
            return null;
        }
        #endregion
    }
}
