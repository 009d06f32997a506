/*
 * Describes mouse info as a position, with a 2D variant that also carries a color.
 */
using System.Windows;

namespace Next.Net.WPF.Controls.MouseInfos
{
    public interface IMouseInfo
    {
        System.Windows.Point Position { get; }
    }
    public interface IMouseInfo2D : IMouseInfo
    {
        System.Windows.Media.Color Color { get; }
    }


}
