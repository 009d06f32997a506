using System;
using System.Collections.Generic;
using System.Linq;

namespace beldeVan.CommonControls
{
    /// <summary>
    /// Mouse behavior of a series viewer item: the delegates the viewer raises for the item.
    /// </summary>
    public abstract class SeriesBehaviorBase
    {
        private readonly List<Delegate> _handlers = new List<Delegate>();

        public void Add(OnMouseDoubleClick handler) => _handlers.Add(handler);
        public void Add(OnMouseDown handler) => _handlers.Add(handler);
        public void Add(OnMouseEnter handler) => _handlers.Add(handler);
        public void Add(OnMouseEvent handler) => _handlers.Add(handler);
        public void Add(OnMouseLeave handler) => _handlers.Add(handler);
        public void Add(OnMouseLeftButtonDown handler) => _handlers.Add(handler);
        public void Add(OnMouseLeftButtonUp handler) => _handlers.Add(handler);
        public void Add(OnMouseMove handler) => _handlers.Add(handler);
        public void Add(OnMouseRightButtonDown handler) => _handlers.Add(handler);
        public void Add(OnMouseRightButtonUp handler) => _handlers.Add(handler);
        public void Add(OnMouseUp handler) => _handlers.Add(handler);
        public void Add(OnMouseWheel handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseDoubleClick handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseDown handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseLeftButtonDown handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseLeftButtonUp handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseMove handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseRightButtonDown handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseRightButtonUp handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseUp handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseWheel handler) => _handlers.Add(handler);

        /// <summary>
        /// Raises every added delegate of the given kind.
        /// </summary>
        public void Raise<THandler>(object item, SeriesViewerEventArgs e) where THandler : Delegate
        {
            foreach (var handler in _handlers.OfType<THandler>())
            {
                handler.DynamicInvoke(item, e);
            }
        }
    }
}
