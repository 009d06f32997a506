// Stand-in for DevExpress.Xpf.Core.SplashScreenManager (DevExpress WPF, not served): the wait indicator is
// the wait cursor, shown from Show() until CloseAll().
namespace DevExpress.Xpf.Core
{
    using System.Windows.Input;
    using DevExpress.Mvvm;

    public class SplashScreenManager
    {
        public static SplashScreenManager CreateWaitIndicator(DXSplashScreenViewModel viewModel, bool showOnlyOnce)
        {
            return new SplashScreenManager();
        }

        public static void CloseAll()
        {
            Mouse.OverrideCursor = null;
        }

        public void Show()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }
    }
}
