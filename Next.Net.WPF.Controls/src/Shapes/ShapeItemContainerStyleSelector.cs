/*
 * Builds a ListBoxItem container style for each item that has a shape. The style's template is a
 * single Path whose Data, Fill, Stroke and StrokeThickness are bound to the shape's Geometry,
 * Fill, Stroke and StrokeThickness. Two triggers show the item only while it is selected.
 * SelectStyle takes the item itself if it is an IVisibleShape, or else reads the property named by
 * the member path through reflection. If neither gives a shape, it falls back to the base
 * selector. A new Style and template are built on every call.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Markup;

    public class ShapeItemContainerStyleSelector : StyleSelector
    {
        #region constructors

        /// <summary>
        /// The name of a public property on each item that holds its IVisibleShape.
        /// </summary>
        public ShapeItemContainerStyleSelector(string shapeMemberPath)
        {
            _shapeMemberpath = shapeMemberPath;
        }

        #endregion constructors

        #region private methods

        private Trigger[] _CreateTriggers()
        {
            //a trigger for ListBoxItem.IsSelected = false;
            var unselectedTrigger = new Trigger()
            {
                Property = ListBoxItem.IsSelectedProperty,
                Value = false
            };

            // With no TargetName, the setter acts on the ListBoxItem itself. Hidden keeps the
            // item's layout space while it is not shown.
            unselectedTrigger.Setters.Add(new Setter(Grid.VisibilityProperty, Visibility.Hidden));

            //a trigger for ListBoxItem.IsSelected = true;
            var selectedTrigger = new Trigger()
            {
                Property = ListBoxItem.IsSelectedProperty,
                Value = true
            };

            selectedTrigger.Setters.Add(new Setter(Grid.VisibilityProperty, Visibility.Visible));

            return new Trigger[] { unselectedTrigger, selectedTrigger };
        }

        private Style _CreateShapeItemContainerStyle(IVisibleShape shape, DependencyObject container)
        {
            // Each binding names the shape as its Source, so the Path ignores the item's
            // DataContext.
            var factory = new FrameworkElementFactory(typeof(Path));
            foreach (var parser in _pathParsers)
            {
                // For example, the first parser binds Path.Data to shape.Geometry.
                factory.SetBinding(parser.DependencyProperty, new Binding()
                {
                    Path = new PropertyPath(parser.PropertyName),
                    Source = shape
                });
            }

            Style result = new Style();

            // This template replaces the whole default ListBoxItem template, so the item shows
            // only the Path and no selection chrome.
            result.Setters.Add(new Setter(ListBoxItem.TemplateProperty, new ControlTemplate(typeof(ListBoxItem))
            {
                VisualTree = factory
            }));

            foreach (var item in _CreateTriggers())
            {
                result.Triggers.Add(item);
            }

            return result;
        }

        #endregion private methods

        #region override methods

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item != null)
            {
                if (item is IVisibleShape)
                {
                    // An item that is itself a shape skips the member path lookup.
                    return _CreateShapeItemContainerStyle(item as IVisibleShape, container);
                }

                // Finds a public instance property whose name matches the member path exactly.
                var prop = item.GetType().GetProperty(_shapeMemberpath);

                if (prop != null)
                {
                    var shape = prop.GetValue(item, null) as IVisibleShape;

                    // When the property's value is not an IVisibleShape, the method drops to the
                    // base selector.
                    if (shape != null)
                    {
                        return _CreateShapeItemContainerStyle(shape, container);
                    }
                }
            }

            return base.SelectStyle(item, container);
        }

        #endregion override methods

        #region properties

        private string _shapeMemberpath = string.Empty;

        private struct PathParser
        {
            public string DependencyPropertyName { get; set; }
            public string PropertyName { get; set; }
            public DependencyProperty DependencyProperty { get; set; }
        }

        /// <summary>
        /// The four pairs of Path dependency properties and shape properties that both selectors
        /// bind, applied in this order.
        /// </summary>
        private static List<PathParser> _pathParsers = new List<PathParser>()
        {
            new PathParser()
            {
                DependencyPropertyName="DataProperty", PropertyName="Geometry",
                DependencyProperty=System.Windows.Shapes.Path.DataProperty
            },
            new PathParser()
            {
                DependencyPropertyName="FillProperty", PropertyName="Fill",
                DependencyProperty=System.Windows.Shapes.Path.FillProperty
            },
            new PathParser()
            {
                DependencyPropertyName="StrokeProperty", PropertyName="Stroke",
                DependencyProperty=System.Windows.Shapes.Path.StrokeProperty
            },
            new PathParser()
            {
                DependencyPropertyName="StrokeThicknessProperty", PropertyName="StrokeThickness",
                DependencyProperty=System.Windows.Shapes.Path.StrokeThicknessProperty
            }
        };

        #endregion properties
    }
}
