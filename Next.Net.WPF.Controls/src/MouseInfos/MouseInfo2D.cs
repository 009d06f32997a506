using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.MouseInfos
{
    /// <summary>
    /// Mouse information for a 2D view: the pointer position and the color under it.
    /// </summary>
    public struct MouseInfo2D : IMouseInfo2D
    {
        /// <summary>
        /// Mouse position.
        /// </summary>
        public Point Position { get; internal set; }

        /// <summary>
        /// Color at the mouse position.
        /// </summary>
        public Color Color { get; internal set; }
    }
}
