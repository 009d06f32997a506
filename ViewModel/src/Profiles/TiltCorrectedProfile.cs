/*
 * A profile made by tilt-correcting another profile's series; it keeps a reference to that source
 * series and carries no shape.
 */
using Next.Net;
using Next.Net.WPF.Controls.Shapes;

namespace ViewModel.Profiles
{
    public class TiltCorrectedProfile : ProfileViewModel
    {
        private Series.ISeries _originSeries;
        public Series.ISeries OriginSeries
        {
            get { return _originSeries; }
            internal set { _originSeries = value; OnPropertyChanged(nameof(OriginSeries)); }
        }

        /// <summary>
        /// Any assigned value is discarded; the setter always clears the base shape.
        /// </summary>
        public new ShapeBase Shape { get => base.Shape; private set => base.Shape = null; }

        internal TiltCorrectedProfile() : base()
        {
            Shape = null;
        }
    }
}
