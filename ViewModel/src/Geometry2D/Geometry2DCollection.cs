/*
 * Keeps the geometries in the collection on one shared surface. Setting Surface pushes it to the
 * existing items. The collection-changed handler assigns it to items that are added or replaced.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ViewModel.Geometry2D
{
    public class Geometry2DCollection : ObservableCollection<Geometry2DViewModel>
    {
        private Next.Net.Surface _surface;

        public Next.Net.Surface Surface
        {
            get { return _surface; }
            set
            {
                _surface = value;

                foreach (var x in this)
                {
                    x.Surface = _surface;
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Surface)));
            }
        }

        public Geometry2DCollection()
        {
            // The subscription is made in the constructor, so every later Add receives the current
            // Surface, which is null until it is set.
            CollectionChanged += _CollectionChanged;
        }

        private void _CollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Only NewItems are updated: removed items keep their last surface, and a Reset
                // action is ignored.
                foreach (var x in e.NewItems) (x as Geometry2DViewModel).Surface = Surface;
            }
        }
    }
}
