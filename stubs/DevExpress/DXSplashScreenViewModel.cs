// Stand-in for DevExpress.Mvvm.DXSplashScreenViewModel (DevExpress WPF, not served): the view model of a
// splash screen; the wait indicator of SplashScreenManager shows no text, so it holds nothing.
namespace DevExpress.Mvvm
{
    public class DXSplashScreenViewModel
    {
    }
}
