/*
 * Declares delegate signatures for reporting updated mouse info and for announcing that a visible
 * shape was added.
 */
using Next.Net.WPF.Controls.MouseInfos;
using Next.Net.WPF.Controls.Shapes;

namespace Next.Net.WPF.Controls
{
    public delegate void MouseInfoUpdatedEventHandler(object sender, IMouseInfo info);

    public delegate void ShapeAddedHandler(object sender, IVisibleShape added);
}
