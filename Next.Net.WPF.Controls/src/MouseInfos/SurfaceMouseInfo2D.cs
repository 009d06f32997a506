using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.MouseInfos
{
    /// <summary>
    /// Mouse襟却鱗，瓊뭡톰홈竟掘뙤淚聯（Now）돨鱗薑窟
    /// </summary>
    public struct SurfaceMouseInfo2D : IMouseInfo2D
    {
        /// <summary>
        /// 獵契젯쌈경咎係숭돨为루
        /// </summary>
        public Color Color { get; internal set; }

        /// <summary>
        /// 坎駱係숭돨貫零
        /// </summary>
        public Point Position { get; internal set; }

        /// <summary>
        /// 霞깻係숭돨멕똑令
        /// </summary>
        public float Height { get; internal set; }
    }
}
