/*
 * Circle model whose Geometry is an EllipseGeometry rebuilt whenever Center or Radius is assigned;
 * RadiusPoint only feeds Radius. RadiusPoint uses the current Center to work out the radius, so a
 * later Center change moves the circle but keeps its radius.
 */
using System;
using System.Windows.Media;
using Next.Net.WPF.Controls.DrawingControls;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses
{
    public class EllipseShape : Next.Net.WPF.Controls.Shapes.ShapeBase
    {
        private double _radius;
        public Point Center
        {
            get
            {
                return _center;
            }
            set
            {
                _center = value;

                Geometry = new EllipseGeometry(Center, Radius, Radius);

                OnPropertyChanged("Center");
            }
        }
        public Point RadiusPoint
        {
            get { return _radiusPoint; }
            set
            {
                _radiusPoint = value;

                
                // Euclidean distance from Center to RadiusPoint: Center (0,0) and RadiusPoint
                // (3,4) give Radius 5. Assigning Radius rebuilds the geometry and raises "Radius"
                // before "RadiusPoint".
                Radius = Math.Sqrt(Math.Pow((Math.Abs(Center.X - RadiusPoint.X)), 2) + Math.Pow(Math.Abs((Center.Y - RadiusPoint.Y)), 2));

                OnPropertyChanged("RadiusPoint");
            }
        }
        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                Geometry = new EllipseGeometry(Center, Radius, Radius);

                OnPropertyChanged("Radius");
            }
        }

        private Point _center = new Point();
        private Point _radiusPoint = new Point();


    }
}
