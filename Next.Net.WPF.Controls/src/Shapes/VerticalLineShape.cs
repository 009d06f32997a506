/*
 * Keeps a line vertical. Assigning Start or End copies that point's X to the other end and to X,
 * and assigning X writes it into both ends.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    public class VerticalLineShape : LineShape
    {
        #region properties

        private double _x;

        public double X
        {
            get { return _x; }
            set
            {
                // Changes X on the existing Start and End objects in place rather than assigning
                // new points.
                Start.X = End.X = _x = value;
                OnPropertyChanged("X");
            }
        }

        public override DrawingControls.Point Start
        {
            get
            {
                return base.Start;
            }
            set
            {
                base.Start = value;
                // The new Start's X goes to End and to X, and the X setter then writes it back to
                // both ends.
                X = End.X = Start.X;
            }
        }
        public override DrawingControls.Point End
        {
            get
            {
                return base.End;
            }
            set
            {
                base.End = value;
                X = Start.X = End.X;
            }
        }

        #endregion properties
    }
}
