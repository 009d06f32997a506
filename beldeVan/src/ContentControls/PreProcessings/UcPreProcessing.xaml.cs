/*
 * Code-behind for the pre-processing view; its Apply button runs the bound worksheet's filters.
 */
using System.Windows;
using System.Windows.Controls;
using ViewModel.WorkSheets;

namespace beldeVan.ContentControls.PreProcessings
{
    public partial class UcPreProcessing : UserControl
    {
        public UcPreProcessing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the DataContext is not a WorkSheet.
        /// </summary>
        private void _buttonApply_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as WorkSheet)?.Filters.Run();
        }
    }
}
