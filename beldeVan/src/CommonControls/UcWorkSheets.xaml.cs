/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace beldeVan.CommonControls
{
    public partial class UcWorkSheets : UserControl
    {
        public UcWorkSheets()
        {
            InitializeComponent();
        }
    }
}
