/*
 * Main window: it builds a WorkSheetManager as the DataContext, fills the navigation list with one
 * entry per screen, and swaps the content area whenever the selection changes. Screens are created
 * on first selection from their content type and cached, so each type is built at most once and
 * keeps its state. Temporary worksheets are loaded once the window has loaded.
 */
using beldeVan.Commons;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ViewModel.Menus;

namespace beldeVan
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Keyed by the content type of a navigation entry, so switching back to an entry reuses
        /// the same control instance.
        /// </summary>
        private readonly Dictionary<Type, FrameworkElement> _screens = new Dictionary<Type, FrameworkElement>();

        internal WorkSheetManager Manager { get; private set; }

        public MainWindow()
        {
            InitializeComponent();

            // The manager gets a reference to this window before it becomes the DataContext, so
            // bindings find it already set up.
            Manager = new WorkSheetManager();
            Manager.Window = this;
            DataContext = Manager;

            _listNavigation.ItemsSource = new List<NavigationMenuViewModel>()
            {
                new NavigationMenuViewModel() { Header = "Pre-processing", ContentType = typeof(ContentControls.PreProcessings.UcPreProcessing) },
                new NavigationMenuViewModel() { Header = "Profile", ContentType = typeof(ContentControls.Analysis.Profiles.UcProfile) },
                new NavigationMenuViewModel() { Header = "2D Geometry", ContentType = typeof(ContentControls._2DGeometry.Uc2DGeometry) },
                new NavigationMenuViewModel() { Header = "Peak Count", ContentType = typeof(ContentControls.Analysis.PeakCounts.UcPeakCount) },
                new NavigationMenuViewModel() { Header = "Report", ContentType = typeof(ContentControls.Reports.UcReport) },
                new NavigationMenuViewModel() { Header = "3D", ContentType = typeof(ContentControls._3DViewers.Uc3DViewer) },
            };
            // Selecting the first entry makes Pre-processing the screen chosen at startup.
            _listNavigation.SelectedIndex = 0;

            // Deferred to Loaded so temporaries are read only after the window and its bindings
            // exist.
            Loaded += (o, e) => Manager.LoadTemporaries();
        }

        private void _listNavigation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var menu = _listNavigation.SelectedItem as NavigationMenuViewModel;
            if (menu == null)
            {
                return;
            }

            // On a cache miss the screen is created once and stored; later selections of the same
            // type return the stored instance.
            if (!_screens.TryGetValue(menu.ContentType, out FrameworkElement screen))
            {
                // Activator.CreateInstance requires each content type to have a public
                // parameterless constructor.
                screen = (FrameworkElement)Activator.CreateInstance(menu.ContentType);
                _screens.Add(menu.ContentType, screen);
            }

            _contentScreen.Content = screen;
        }
    }
}
