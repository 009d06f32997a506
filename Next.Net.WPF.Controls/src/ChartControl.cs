/*
 * Declares an internal class with no members and no behavior.
 */
namespace Next.Net.WPF.Controls
{
    class ChartControl
    {
    }
}
