/*
 * Template selector whose SelectTemplate returns null for every item and container, so it supplies
 * no template.
 */
using DevExpress.Xpf.Charts;
using System.Windows;
using System.Windows.Controls;

namespace beldeVan.Resources.DataTemplates
{
    public class ConstantLineDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
    }
}
