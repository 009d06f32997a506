using System.Windows;
using System.Windows.Media;

namespace Next.Net.WPF.Controls.MouseInfos
{
    /// <summary>
    /// Mouse襟却鱗，瓊뭡톰홈竟掘뙤淚聯돨鱗薑窟
    /// </summary>
    public struct MouseInfo2D : IMouseInfo2D
    {
        /// <summary>
        /// Mouse係숭돨貫零（邱커쇌，狼딧데뵨戒才딧痰係굡袒꿎桿）
        /// </summary>
        public Point Position { get; internal set; }

        /// <summary>
        /// 돨령柬係숭돨为루（ビ檳ImageBrush，쇱꿴窟넋攣）
        /// </summary>
        public Color Color { get; internal set; }
    }
}
