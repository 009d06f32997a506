/*
 * Code-behind for the report view; it applies the report document's template right after loading.
 */
using System.Windows.Controls;

namespace beldeVan.ContentControls.Reports
{
    public partial class UcReport : UserControl
    {
        public UcReport()
        {
            InitializeComponent();

            _reportDocument.ApplyTemplate();
        }
    }
}
