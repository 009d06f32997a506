/*
 * Triangle model that keeps its vertices in an observable Points collection and builds a closed,
 * filled StreamGeometry from them only when DrawGeometry is called; assigning Points alone leaves
 * Geometry unchanged.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using Next.Net.WPF.Controls.DrawingControls;

namespace Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons
{
    public class TriangleShape : Next.Net.WPF.Controls.Shapes.ShapeBase
    {
        private ObservableCollection<Point> _points;
        public ObservableCollection<Point> Points
        {
            get
            {
                return _points;
            }
            set
            {
                _points = value;
                
                
                
                OnPropertyChanged("Points");
            }
        }
        public void DrawGeometry()
        {
            // With no collection the previous Geometry is kept; an empty collection makes
            // points[0] throw.
            if (Points == null)
                return;


            PointCollection points = new System.Windows.Media.PointCollection();
            foreach (Point p in Points)
            {
                points.Add(p);
            }


            StreamGeometry geo = new StreamGeometry();
            
            using (StreamGeometryContext ctx = geo.Open())
            {
                // The figure starts at the first vertex and PolyLineTo then visits every vertex,
                // the first included; the closed flag joins the last vertex back to the start.
                ctx.BeginFigure(points[0], true, true);
                ctx.PolyLineTo(points, true, true);
            }

            Geometry = geo;
        }
    }
}
