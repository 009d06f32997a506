/*
 * Code-behind for the profile view: it draws a profile line and adds analysis methods to the
 * worksheet's selected profile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ViewModel.WorkSheets;

namespace beldeVan.ContentControls.Analysis.Profiles
{
    public partial class UcProfile : UserControl
    {
        public UcProfile()
        {
            InitializeComponent();
        }

        private void _buttonDrawProfile_Click(object sender, RoutedEventArgs e)
        {
            // Without a bound worksheet there is nothing to draw on.
            if (DataContext != null)
            {
                _viewer2D.DrawLine();
            }
        }

        private void _buttonAddMethod_Click(object sender, RoutedEventArgs e)
        {
            var methods = (DataContext as WorkSheet)?.Profiles.SelectedProfile?.Methods;
            if (methods != null && _comboMethods.SelectedItem != null)
            {
                // A new instance of the selected item's type is added, so the combo's own item is
                // never shared with a profile; the type needs a public parameterless constructor.
                methods.AddCommand.Execute(Activator.CreateInstance(_comboMethods.SelectedItem.GetType()));
            }
        }
    }
}
