/*
 * Picks a menu item's DataTemplate from the container's resources, keyed by the item's view-model
 * type; any other item gets null.
 */
using beldeVan.CommonControls;
using ViewModel.Menus;

using System.Windows;
using System.Windows.Controls;

namespace beldeVan.Resources.DataTemplates
{
    /// <summary>
    /// Menu에 보여지는 데이터 템플릿을 선택합니다.
    /// </summary>
    public class MenuDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            object result = null;

            // The image menu type is tested first, so it keeps its own template even if it derives
            // from NavigationMenuViewModel. A matching item with a non-FrameworkElement container,
            // or a missing resource key, throws.
            if (item is ImageNavigationMenuViewModel)
            {
                result = element.FindResource("ImageNavigationMenuViewModel");
            }
            else if (item is NavigationMenuViewModel)
            {
                result = element.FindResource("NavigationMenuViewModel");
            }

            return result as DataTemplate;
        }
    }
}
