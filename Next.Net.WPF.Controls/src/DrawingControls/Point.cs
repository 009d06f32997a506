namespace Next.Net.WPF.Controls.DrawingControls
{
    /// <summary>
    /// Mutable point with copy constructors. The implicit conversion to System.Windows.Point copies
    /// the coordinates.
    /// </summary>
    public class Point
    {
        public Point()
        {
        }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point(Point point) : this(point.X, point.Y)
        {
        }

        public Point(System.Windows.Point point) : this(point.X, point.Y)
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        public static implicit operator System.Windows.Point(Point point)
        {
            return new System.Windows.Point(point.X, point.Y);
        }
    }
}
