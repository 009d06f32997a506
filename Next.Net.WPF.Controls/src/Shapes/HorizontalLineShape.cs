/*
 * Keeps a line horizontal. Assigning Start or End copies that point's Y to the other end and to Y,
 * and assigning Y writes it into both ends.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    public class HorizontalLineShape : LineShape
    {
        #region properties

        private double _y;

        public double Y
        {
            get { return _y; }
            set
            {
                // Changes Y on the existing Start and End objects in place rather than assigning
                // new points.
                Start.Y = End.Y = _y = value;
                OnPropertyChanged("Y");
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
                // The new Start's Y goes to End and to Y, and the Y setter then writes it back to
                // both ends.
                Y = End.Y = Start.Y;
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
                Y = Start.Y = End.Y;
            }
        }
        #endregion properties
    }
}
