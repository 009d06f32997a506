/*
 * Shows a borderless, centred window that acts as a menu of controls: each entry in the shared
 * static list becomes a button. Clicking a button creates an instance of that entry's type, gives
 * it this window's DataContext, and swaps it into the container while the menu is hidden. The back
 * button shows the menu again. The list is read once, in the constructor, so entries added later
 * do not appear in a window that is already open.
 */
namespace beldeVan.CommonControls.HiddenMenus
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;

  public partial class HiddenMenuWindow : Window
  {
    static List<MenuInfo> _menuInfos = new List<MenuInfo>();
    class MenuInfo
    {
      public string Content { get; set; }

      /// <summary>
      /// UserControl.
      /// </summary>
      public Type TypeOfRoutedControl { get; set; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HiddenMenuWindow"/> class.
    /// </summary>
    public HiddenMenuWindow()
    {
      this.InitializeComponent();

      this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      // WPF requires WindowStyle.None whenever AllowsTransparency is true, and both must be set
      // before the window is first shown.
      this.AllowsTransparency = true;
      this.WindowStyle = WindowStyle.None;
      this.BorderThickness = new Thickness(0.0);

      foreach (var info in _menuInfos)
      {
        var button = new Button { Content = info.Content };
        button.Click += (o, e) =>
        {
          _wrapPanelMenus.Visibility = Visibility.Collapsed;
          _scrollViewer.Visibility = _buttonBack.Visibility = Visibility.Visible;
          // CreateInstance needs a public parameterless constructor, and the cast fails unless the
          // type derives from FrameworkElement.
          var userControl = (FrameworkElement)Activator.CreateInstance(info.TypeOfRoutedControl);
          userControl.DataContext = this.DataContext;

          _dockPanelContainer.Children.Clear();
          _dockPanelContainer.Children.Add(userControl);
        };

        _wrapPanelMenus.Children.Add(button);
      }
    }

    private void _buttonClose_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void _buttonBack_Click(object sender, RoutedEventArgs e)
    {
      _wrapPanelMenus.Visibility = Visibility.Visible;
      _scrollViewer.Visibility = _buttonBack.Visibility = Visibility.Collapsed;
    }
  }
}
