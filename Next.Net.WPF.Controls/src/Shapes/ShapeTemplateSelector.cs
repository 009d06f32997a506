/*
 * Gives each item a DataTemplate whose visual is a single Path bound to an IVisibleShape's
 * Geometry, Fill, Stroke and StrokeThickness. The shape is either the item itself, when the member
 * path is empty, or the value of the item property named by that path, read through reflection. A
 * new template is built on every call.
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

    public class ShapeTemplateSelector : DataTemplateSelector
    {
        #region constructor

        public ShapeTemplateSelector(string displayShapeMemberPath)
        {
            DisplayshapeMemberPath = displayShapeMemberPath;
        }

        #endregion constructor

        #region private method

        private DataTemplate _CreateDataTemplate(IVisibleShape shape)
        {
            // Each binding's Source is the shape object, so the Path does not depend on the item's
            // DataContext.
            var factory = new FrameworkElementFactory(typeof(Path));

            foreach (var parser in _pathParsers)
            {
                factory.SetBinding(parser.DependencyProperty, new Binding()
                {
                    Path = new PropertyPath(parser.PropertyName),
                    Source = shape
                });
            }

            return new DataTemplate()
            {
                VisualTree = factory
            };
        }

        #endregion private method

        #region override method
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item throws NullReferenceException here.
            var type = item.GetType();

            if (DisplayshapeMemberPath.Equals(string.Empty))
            {
                if (item is IVisibleShape)
                {
                    return _CreateDataTemplate(item as IVisibleShape);
                }
                else
                {
                    base.SelectTemplate(item, container);
                }
            }

            // Looks up a public instance property by its exact name.
            var prop = type.GetProperty(DisplayshapeMemberPath);

            if (prop == null)
            {
                // With no such property, the base selector decides.
                return base.SelectTemplate(item, container);
            }

            var value = prop.GetValue(item, null);

            // A property value that is not an IVisibleShape reaches _CreateDataTemplate as null.
            return _CreateDataTemplate(value as IVisibleShape);
        }

        #endregion override method

        #region properties

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string DisplayshapeMemberPath { get; private set; } = string.Empty;

        // use template parser to collect parse available item from IVisibleShape.
        private struct PathParser
        {
            public string DependencyPropertyName { get; set; }
            public string PropertyName { get; set; }
            public DependencyProperty DependencyProperty { get; set; }
        }

        // parser list for IVisibleShape
        private static List<PathParser> _pathParsers = new List<PathParser>()
        {
            new PathParser() { DependencyPropertyName = "DataProperty", PropertyName = "Geometry", DependencyProperty = Path.DataProperty},
            new PathParser() { DependencyPropertyName = "FillProperty", PropertyName = "Fill", DependencyProperty = Path.FillProperty},
            new PathParser() { DependencyPropertyName = "StrokeProperty", PropertyName = "Stroke", DependencyProperty = Path.StrokeProperty},
            new PathParser() { DependencyPropertyName = "StrokeThicknessProperty", PropertyName = "StrokeThickness", DependencyProperty = Path.StrokeThicknessProperty}
        };

        #endregion properties
    }
}
