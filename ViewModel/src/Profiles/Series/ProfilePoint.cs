using System;
using System.Windows.Media.Media3D;

namespace ViewModel.Profiles.Series {
    /// <summary>
    /// Built by CreateProfile with Y set to NaN for masked positions.
    /// </summary>
    public class ProfilePoint : IProfilePoint, ICloneable {
        /// <summary>
        ///     프로파일 시작점부터의 거리
        /// </summary>
        public double X { get; set; }

        /// <summary>
        ///     높이
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        ///     Surface 위의 위치와 높이
        /// </summary>
        public Point3D Position { get; set; }

        public bool IsMask { get; set; }

        /// <summary>
        /// Point3D is a value type, so the clone shares no state with this point.
        /// </summary>
        public object Clone() {
            return new ProfilePoint { X = X, Y = Y, Position = Position, IsMask = IsMask };
        }
    }
}
