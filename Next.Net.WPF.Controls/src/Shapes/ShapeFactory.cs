/*
 * Creates shape models from string keys, through a static dictionary that the static constructor
 * fills with seven built-in types. Regist stores the runtime type of a sample shape under a new
 * key, and Create builds a fresh instance of that type with its parameterless constructor.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System;
    using System.Collections.Generic;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;

    public class ShapeFactory
    {
        #region methods

        static ShapeFactory()
        {
            // Each preset key is the exact name of its type, and BlobShape has no key here.
            _storage = new Dictionary<string, Type>()
            {
                { "LineShape", typeof(LineShape)},
                { "VerticalLineShape", typeof(VerticalLineShape)},
                { "HorizontalLineShape", typeof(HorizontalLineShape)},
                { "PolygonShape", typeof(PolygonShape)},
                { "TriangleShape", typeof(TriangleShape)},
                { "EllipseShape", typeof(EllipseShape)},
                { "RectangleShape", typeof(RectangleShape)}
            };
        }

        public static void Regist(string key, ShapeBase shape)
        {
            if (shape == null)
            {
                // A null sample is rejected because its type is needed below.
                throw new Exception("Shape Factory cannot contain null shape object.");
            }

            // Only the sample's type is kept, not the instance. A key that already exists makes
            // Add throw ArgumentException.
            _storage.Add(key, shape.GetType());
        }

        public static ShapeBase Create(string key)
        {
            Type type = null;

            if (!_storage.TryGetValue(key, out type))
            {
                throw new KeyNotFoundException(key);
            }
            else
            {
                // The object is new each time. The as cast makes the result null if the type is
                // not a ShapeBase.
                return System.Activator.CreateInstance(type) as ShapeBase;
            }
        }

        #endregion methods

        #region properties

        // stores the type of shape
        private static Dictionary<string, Type> _storage;

        #endregion properties
    }
}
