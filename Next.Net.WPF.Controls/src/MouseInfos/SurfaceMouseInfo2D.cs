using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.MouseInfos
{
    /// <summary>
    /// Mouse information for a surface view: position, color and height under the pointer.
    /// </summary>
    public struct SurfaceMouseInfo2D : IMouseInfo2D
    {
        /// <summary>
        /// Color at the mouse position.
        /// </summary>
        public Color Color { get; internal set; }

        /// <summary>
        /// Mouse position.
        /// </summary>
        public Point Position { get; internal set; }

        /// <summary>
        /// Surface height at the mouse position.
        /// </summary>
        public float Height { get; internal set; }
    }
}
