/*
 * A line defined by two points. Each setter stores its point, rebuilds Geometry as a LineGeometry
 * from both current ends, and then raises the change.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System.Windows.Media;
    using Next.Net.WPF.Controls.DrawingControls;

    public class LineShape : ShapeBase
    {
        #region properties

        /// <summary>
        /// Both ends begin as default points, so the first setter always has a partner point to
        /// build from.
        /// </summary>
        private DrawingControls.Point _start = new DrawingControls.Point();

        private DrawingControls.Point _end = new DrawingControls.Point();

        public virtual DrawingControls.Point Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
                // This relies on DrawingControls.Point converting to the System.Windows.Point that
                // LineGeometry takes.
                Geometry = new LineGeometry(_start, _end);
                OnPropertyChanged("Start");
            }
        }

        public virtual DrawingControls.Point End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
                Geometry = new LineGeometry(_start, _end);
                OnPropertyChanged("End");
            }
        }

        #endregion properties

    }
}
