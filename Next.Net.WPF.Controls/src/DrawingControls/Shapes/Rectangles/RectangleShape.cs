/*
 * Rectangle model defined by two corners. Each corner setter rebuilds a RectangleGeometry from
 * Rect(StartPoint, EndPoint) and raises its own change notice. Because Rect orders its corners,
 * Start (50,40) with End (10,10) yields a rectangle at (10,10) sized 40 by 30.
 */
using System.Windows;
using System.Windows.Media;
using Next.Net.WPF.Controls.DrawingControls;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles
{
    public class RectangleShape : Next.Net.WPF.Controls.Shapes.ShapeBase
    {
        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                this._startPoint = value;
                Geometry = new RectangleGeometry(new Rect(StartPoint, EndPoint));
                OnPropertyChanged("StartPoint");

            }
        }
        public Point EndPoint
        {
            get { return _endPoint; }
            set
            {
                this._endPoint = value;

                Rect rect = new Rect(StartPoint, EndPoint);
                Geometry = new RectangleGeometry(rect);

                OnPropertyChanged("EndPoint");
            }
        }
        private Point _startPoint = new Point();
        private Point _endPoint = new Point();

    }
}
