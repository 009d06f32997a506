/*
 * Confirmation dialog: the constructor sets the title and message text, and each button click sets
 * DialogResult, which closes the window when it is shown with ShowDialog.
 */
using System.Windows;

namespace beldeVan.CommonControls
{
    public partial class YesNoWindow : Window
    {
        public YesNoWindow(string title, string message, MessageBoxButton button)
        {
            InitializeComponent();

            Title = title;
            _textMessage.Text = message;

            // With MessageBoxButton.OK only the Yes button stays, relabelled OK, so the dialog
            // acts as a plain message box.
            if (button == MessageBoxButton.OK)
            {
                _buttonYes.Content = "OK";
                _buttonNo.Visibility = Visibility.Collapsed;
            }
        }

        private void _buttonYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void _buttonNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
