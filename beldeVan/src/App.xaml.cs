/*
 * Opens the main window at startup; when a command-line argument is given, it is loaded as a
 * surface file.
 */
using System.Windows;

namespace beldeVan
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var window = new MainWindow();
            window.Show();

            if (e.Args.Length > 0)
            {
                window.Manager.LoadAruSurface(e.Args[0]);
            }
        }
    }
}
