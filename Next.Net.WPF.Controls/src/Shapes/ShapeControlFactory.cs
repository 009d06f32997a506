namespace Next.Net.WPF.Controls.Shapes
{
    using System;
    using System.Collections.Generic;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons;
    using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;
    using Next.Net.WPF.Controls.Shapes.Lines;

    /// <summary>
    /// Maps shape model types to the control types that show them, through one static dictionary
    /// shared by every caller. Regist adds a pair, Query looks up the control type, and Create
    /// builds the control by reflection.
    /// </summary>
    public class ShapeControlFactory
    {
        #region methods

        public ShapeControlFactory()
        {

        }

        public static void Regist(Type model, Type control)
        {
            // Dictionary.Add throws ArgumentException for a model type that is already present,
            // and that includes the built-in ones.
            _storage.Add(model, control);
        }
        public static Type Query(Type model)
        {
            Type result = null;

            if (!_storage.TryGetValue(model, out result))
            {
                // An unregistered model type throws, with the type's name as the message.
                throw new KeyNotFoundException(model.ToString());
            }

            return result;
        }

        public static VisibleShapeControl Create(Type model, IVisibleShape shape)
        {
            // Activator picks the control constructor that takes the shape. For VerticalLineShape
            // this calls VerticalLineShapeControl(VerticalLineShape). The as cast yields null if
            // the created object is not a VisibleShapeControl.
            return System.Activator.CreateInstance(Query(model), shape) as VisibleShapeControl;
        }

        public static VisibleShapeControl Create(Type model)
        {
            // Needs a public parameterless constructor on the control type.
            return System.Activator.CreateInstance(Query(model)) as VisibleShapeControl;
        }

        public static Boolean IsDrawableShapeControl(VisibleShapeControl control)
        {
            return control is DrawableShapeControl;
        }

        #endregion methods

        /// <summary>
        /// Seven model types are preset here. PolygonShape is not among them.
        /// </summary>
        private static Dictionary<Type, Type> _storage = new Dictionary<Type, Type>()
        {
            {typeof(LineShape), typeof(LineShapeControl)},
            {typeof(VerticalLineShape), typeof(VerticalLineShapeControl)},
            {typeof(HorizontalLineShape), typeof(HorizontalLineShapeControl)},
            {typeof(TriangleShape), typeof(TriangleShapeControl)},
            {typeof(EllipseShape), typeof(EllipseShapeControl)},
            {typeof(BlobShape), typeof(BlobShapeControl)},
            {typeof(RectangleShape), typeof(RectangleShapeControl)}

        };
    }
}
