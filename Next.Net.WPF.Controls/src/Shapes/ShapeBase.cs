namespace Next.Net.WPF.Controls.Shapes
{
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// Only Geometry raises PropertyChanged. Changing Fill, Stroke or StrokeThickness sends no
    /// notification.
    /// </summary>
    public abstract class ShapeBase : IVisibleShape, INotifyPropertyChanged
    {
        #region properties

        /// <summary>
        /// Starts as Geometry.Empty rather than null, so readers always get a geometry.
        /// </summary>
        private Geometry _geometry = Geometry.Empty;

        public Geometry Geometry
        {
            get
            {
                return _geometry;
            }
            protected set
            {
                _geometry = value;
                OnPropertyChanged("Geometry");
            }
        }

        public Brush Fill { get; set; } = Brushes.Transparent;

        public Brush Stroke { get; set; } = Brushes.Black;

        public double StrokeThickness { get; set; } = 3;

        #endregion properties

        #region events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion events
    }
}
