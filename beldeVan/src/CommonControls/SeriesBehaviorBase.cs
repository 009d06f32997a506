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
        /// <summary>
        /// Handlers of all three kinds share one list, in the order they were added.
        /// </summary>
        private readonly List<Delegate> _handlers = new List<Delegate>();

        public void Add(OnPreviewMouseLeftButtonDown handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseLeftButtonUp handler) => _handlers.Add(handler);
        public void Add(OnPreviewMouseMove handler) => _handlers.Add(handler);

        /// <summary>
        /// Raises every added delegate of the given kind.
        /// </summary>
        public void Raise<THandler>(object item, SeriesViewerEventArgs e) where THandler : Delegate
        {
            // Only handlers of type THandler run, in the order they were added. Late binding wraps
            // an exception thrown by a handler in TargetInvocationException.
            foreach (var handler in _handlers.OfType<THandler>())
            {
                handler.DynamicInvoke(item, e);
            }
        }
    }
}
