/*
 * Builds a fixed list of four shape menus and forwards each click as OnButtonClickEvent, with the
 * clicked menu as the sender.
 */
using System;
using System.Collections.ObjectModel;

namespace ViewModel.Menus
{
    public class Geometry2DMenuCollection : ObservableCollection<Geometry2DMenuViewModel>
    {
        /// <summary> 메뉴 클릭 시 발생, sender는 클릭된 메뉴 </summary>
        public event EventHandler OnButtonClickEvent;

        public Geometry2DMenuCollection()
        {
            // The first argument is the shown header; the second is the draw type key.
            Add(new Geometry2DMenuViewModel("Triangle", "TriangleShape", _OnButtonClick));
            Add(new Geometry2DMenuViewModel("Ellipse", "EllipseShape", _OnButtonClick));
            Add(new Geometry2DMenuViewModel("Rectangle", "RectangleShape", _OnButtonClick));
            Add(new Geometry2DMenuViewModel("Line", "LineShape", _OnButtonClick));
        }

        private void _OnButtonClick(Geometry2DMenuViewModel item)
        {
            OnButtonClickEvent?.Invoke(item, EventArgs.Empty);
        }
    }
}
