/*
 * Turns a bound Next.Net.Surface into a size label, for example width 640 and height 480 give "640
 * X 480 (W X H)"; any other value, including null, gives an empty string.
 */
namespace beldeVan.CommonControls.Converter
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  public class WorkSheetInfoConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      string result = string.Empty;
      if (value is Next.Net.Surface)
      {
        var surface = value as Next.Net.Surface;
        // ToString() without arguments formats with the current thread culture, not the culture
        // parameter passed to Convert.
        result = $"{surface.Width.ToString()} X {surface.Height.ToString()} (W X H)";
      }
      return result;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { throw new NotSupportedException(); }
  }
}
