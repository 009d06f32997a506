/*
 * Code-behind for the peak count view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace beldeVan.ContentControls.Analysis.PeakCounts
{
    public partial class UcPeakCount : UserControl
    {
        public UcPeakCount()
        {
            InitializeComponent();
        }
    }
}
