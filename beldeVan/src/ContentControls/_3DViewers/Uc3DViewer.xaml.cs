/*
 * Code-behind for the 3D view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace beldeVan.ContentControls._3DViewers
{
    public partial class Uc3DViewer : UserControl
    {
        public Uc3DViewer()
        {
            InitializeComponent();
        }
    }
}
