/*
 * Base for view models that work on one surface. Setting Surface stores it, raises a property
 * change and then calls OnSurfaceUpdated with the old and new surfaces, so subclasses recompute
 * after the new value is already readable. Name notifies only when its value differs.
 */
using System;

namespace ViewModel.Commons
{
    public class SurfaceChangedEventArgs : EventArgs
    {
        public Next.Net.Surface OldSurface { get; private set; }
        public Next.Net.Surface NewSurface { get; private set; }

        public SurfaceChangedEventArgs(Next.Net.Surface oldSurface, Next.Net.Surface newSurface)
        {
            OldSurface = oldSurface;
            NewSurface = newSurface;
        }
    }

    public abstract class SurfaceTask : ViewModelBase, ISurfaceTask
    {
        private Next.Net.Surface _surface;
        private string _name = string.Empty;

        public virtual Next.Net.Surface Surface
        {
            get { return _surface; }
            set
            {
                // Unlike Name, Surface does not compare values, so assigning the same surface
                // again still notifies and triggers OnSurfaceUpdated.
                var oldSurface = _surface;
                _surface = value;
                OnPropertyChanged("Surface");

                OnSurfaceUpdated(this, new SurfaceChangedEventArgs(oldSurface, _surface));
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        protected virtual void OnSurfaceUpdated(object sender, SurfaceChangedEventArgs e)
        {
        }
    }
}
