/*
 * A WPF canvas that shows shapes as child controls, lets the user draw a new shape with the mouse,
 * and reports the pointer position and the background pixel colour under it. Shapes come from
 * ShapeControls directly or from ItemsSource. ItemsSource items are either shapes or objects whose
 * ShapeMemberPath property holds one, and their collection and property notifications keep
 * ShapeControls in step. ShapeControls changes are mirrored into the panel's Children with Owner
 * and Z-order set. Draw creates a drawable control and calls BeginDraw. A timer then polls its
 * DrawState until drawing ends and raises ShapeAdded. A click outside the bounds cancels the
 * drawing instead.
 */
using Next.Net.GL;
using Next.Net.WPF.Controls.Shapes;
using Next.Net.WPF.Controls.MouseInfos;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Shapes;

namespace Next.Net.WPF.Controls
{
   /// <summary>
   /// Child elements written in XAML go into ShapeControls rather than into the panel's Children,
   /// which this class hides.
   /// </summary>
   [ContentProperty("ShapeControls")]
    public class DrawingControl : Canvas
    {
        public event ShapeAddedHandler ShapeAdded;
        /// <summary>
        /// new TimeSpan(250) is 250 ticks, which is 25 microseconds, so while enabled the timer
        /// polls the drawing state on nearly every dispatcher pass. Its IsEnabled flag also tells
        /// the mouse-down handler whether a drawing is in progress.
        /// </summary>
        internal DispatcherTimer _drawingEndCheckTimer = new DispatcherTimer() { Interval = new TimeSpan(250) };
        /// <summary>
        /// The control currently being drawn. It is set by Draw and cleared when drawing ends or is
        /// cancelled.
        /// </summary>
        private DrawableShapeControl _drawingControl;
        public static readonly DependencyProperty IsAutoGenerationProperty = DependencyProperty.Register(
            "IsAutoGeneration", typeof(bool), typeof(DrawingControl), new PropertyMetadata(false));
        /// <summary>
        /// When true, starting a drawing also adds the new shape to ItemsSource, and cancelling it
        /// removes the shape again.
        /// </summary>
        public bool IsAutoGeneration
        {
            get => (bool)GetValue(IsAutoGenerationProperty);
            set => SetValue(IsAutoGenerationProperty, value);
        }
        /// <summary>
        /// Polls until the drawing control reports End or TEnd. The timer is stopped before
        /// _drawingControl is cleared, so a later tick cannot read the null field. ShapeAdded fires
        /// after EndDraw, so handlers see the finished shape.
        /// </summary>
        private void _DrawingTimerFunction(object sender, EventArgs e)
        {
            if (_drawingControl.DrawState == eDrawStates.End || _drawingControl.DrawState == eDrawStates.TEnd)
            {
                _drawingEndCheckTimer.Stop();
                _drawingControl.EndDraw();
                ShapeAdded?.Invoke(this, _drawingControl.Shape);
                ReleaseMouseCapture();
                _drawingControl = null;
            }
        }
        /// <summary>
        /// Builds an element of the collection's item type and calls its public Add by reflection.
        /// For a collection of IVisibleShape, or a non-generic one, the shape itself is added. For
        /// a collection of some other type T, a T is created with its parameterless constructor and
        /// its ShapeMemberPath property is set to the shape.
        /// </summary>
        private void _AddItemIntoItemsSource(IEnumerable itemsSource, IVisibleShape shape)
        {
            var itemType = _GetCollectionItemType(itemsSource);
            object newItem = null;
            if (itemType == typeof(IVisibleShape))
            {
                newItem = shape;
            }
            else
            {
                newItem = Activator.CreateInstance(itemType);
                _FindProperty(itemType, ShapeMemberPath).SetValue(newItem, shape);
            }
            _FindMethod(itemsSource.GetType(), K_ADD_METHOD_NAME).Invoke(itemsSource, new object[] { newItem });
        }
        /// <summary>
        /// Finds the element that wraps the shape and calls the collection's public Remove on it by
        /// reflection. For IVisibleShape collections the shape itself is removed. Otherwise the
        /// first item whose ShapeMemberPath property equals the shape is chosen, and if none
        /// matches, null is passed to Remove.
        /// </summary>
        public void _RemoveItemFromItemsSource(IEnumerable itemsSource, IVisibleShape shape)
        {
            object notifiedItem = null;
            if (_GetCollectionItemType(itemsSource) == typeof(IVisibleShape))
            {
                notifiedItem = shape;
            }
            else
            {
                foreach (var item in itemsSource)
                {
                    var detectingShape = _FindProperty(item.GetType(), ShapeMemberPath).GetValue(item) as IVisibleShape;
                    if (shape.Equals(detectingShape))
                    {
                        notifiedItem = item;
                        break;
                    }
                }
            }
            _FindMethod(itemsSource.GetType(), K_REMOVE_METHOD_NAME).Invoke(itemsSource, new object[] { notifiedItem });
        }
        /// <summary>
        /// Only drawable controls start a drawing; any other control made for the shape is dropped.
        /// The control enters ShapeControls before the shape enters ItemsSource. As a result, the
        /// ItemsSource notification finds a control with an equal shape and does not add a second
        /// one.
        /// </summary>
        private void Draw(IVisibleShape shape)
        {
            var control = _ToShapeControl(this, shape);
            if (ShapeControlFactory.IsDrawableShapeControl(control))
            {
                ShapeControls.Add(control);
                if (IsAutoGeneration)
                {
                    _AddItemIntoItemsSource(ItemsSource, shape);
                }
                _drawingControl = control as DrawableShapeControl;
                _drawingControl.BeginDraw();
            }
        }
        /// <summary>
        /// The key is passed to ShapeFactory.Create; DrawLine uses the key "LineShape".
        /// </summary>
        public void Draw(string shapeKey) => Draw(ShapeFactory.Create(shapeKey));
        public void DrawLine() => Draw(ShapeFactory.Create("LineShape"));
        static DrawingControl()
        {
            // Makes the default style lookup use this type as its key instead of the base Canvas
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DrawingControl), new FrameworkPropertyMetadata(typeof(DrawingControl)));
        }

        public DrawingControl()
        {
            // This sets the inherited UIElement property, so shapes are clipped at the control's
            // edges. The private ClipToBounds below is a separate property that hides the name.
            base.ClipToBounds = true;
            _drawingEndCheckTimer.Tick += _DrawingTimerFunction;
            MouseMove += _MouseMove_UpdateMouseInfo;
            MouseLeftButtonDown += _MouseDown_PreventOutsideControl;
            MouseRightButtonDown += _MouseDown_PreventOutsideControl;
            ShapeControls.CollectionChanged += ShapeControls_CollectionChanged;
        }
        private void _MouseDown_PreventOutsideControl(object sender, MouseButtonEventArgs e)
        {
            Point pos = e.GetPosition(this);
            if (_IsMouseMoveOutOfControl(this, pos) && _drawingEndCheckTimer.IsEnabled)
            {
                ReleaseMouseCapture();
                _drawingEndCheckTimer.Stop();
                _drawingControl.MouseEventRelease();
                if (IsAutoGeneration)
                {
                    _RemoveItemFromItemsSource(ItemsSource, _drawingControl.Shape);
                }
                ShapeControls.Remove(_drawingControl);
                _drawingControl = null;
            }
        }
        /// <summary>
        /// Edges are inclusive. With ActualWidth 200, X = 200 counts as inside and X = 200.5 as
        /// outside. An element that isn't a FrameworkElement always counts as inside.
        /// </summary>
        internal static bool _IsMouseMoveOutOfControl(DependencyObject d, Point mousePosition)
        {
            var control = d as FrameworkElement;
            return control != null && (mousePosition.X < 0 || mousePosition.X > control.ActualWidth || mousePosition.Y < 0 || mousePosition.Y > control.ActualHeight);
        }

        /// <summary>
        /// Holds the image the canvas is painted with. Setting it replaces the panel's own
        /// Background brush and resizes the control.
        /// </summary>
        public BitmapSource Background
        {
            get => GetValue(BackgroundProperty) as BitmapSource;
            set => SetValue(BackgroundProperty, value);
        }

        public static DependencyProperty BackgroundProperty = DependencyProperty.Register(
            "Background", typeof(BitmapSource), typeof(DrawingControl),
            new FrameworkPropertyMetadata(default(BitmapSource), _BackgroundImageChanged));

        /// <summary>
        /// The image is shown unscaled at the top-left through a VisualBrush. The control's Width
        /// and Height become the image's pixel size, so mouse positions map directly onto pixel
        /// coordinates in GetPixelColor. A null image gives a size of 0 by 0.
        /// </summary>
        private static void _BackgroundImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DrawingControl;
            var image = e.NewValue as BitmapSource;
            control.SetValue(Panel.BackgroundProperty, new VisualBrush()
            {
                Visual = new Image()
                {
                    Stretch = Stretch.None,
                    Margin = new Thickness(0),
                    Source = image
                }
            });
            control.Width = image?.PixelWidth ?? 0;
            control.Height = image?.PixelHeight ?? 0;
        }

        private static readonly DependencyProperty ClipToBoundsProperty = DependencyProperty.Register(
            "ClipToBounds", typeof(bool), typeof(DrawingControl), new PropertyMetadata(true));
        private bool ClipToBounds
        {
            get => (bool)GetValue(ClipToBoundsProperty);
            set => SetValue(ClipToBoundsProperty, value);
        }

        /// <summary>
        /// The pointer position and the colour under it, refreshed on every mouse move over the
        /// control.
        /// </summary>
        public static readonly DependencyProperty MouseInfo2DProperty = DependencyProperty.Register(
            "MouseInfo2D", typeof(IMouseInfo2D), typeof(DrawingControl), new PropertyMetadata(default(MouseInfo2D)));
        public IMouseInfo2D MouseInfo2D
        {
            get => GetValue(MouseInfo2DProperty) as IMouseInfo2D;
            // Only assignments through this property raise MouseInfoUpdated. A SetValue on
            // MouseInfo2DProperty, as bindings use, changes the value without raising the event.
            set {
                SetValue(MouseInfo2DProperty, value);
                MouseInfoUpdated?.Invoke(this, value);
            }
        }
        
        public event MouseInfoUpdatedEventHandler MouseInfoUpdated;
        private static void _MouseMove_UpdateMouseInfo(object sender, MouseEventArgs e)
        {
            var drawingControl = sender as DrawingControl;
            var pos = e.GetPosition(drawingControl);
            drawingControl.MouseInfo2D = new MouseInfo2D()
            {
                Position = pos,
                Color = GetPixelColor(drawingControl.Background, pos)
            };
        }
        /// <summary>
        /// Returns transparent black for a null image or for a point outside the pixel grid.
        /// Otherwise it reads one pixel after converting the image to Bgra32. Fractional
        /// coordinates are truncated, so (10.7, 3.2) reads pixel (10, 3).
        /// </summary>
        public static Color GetPixelColor(BitmapSource image, Point position)
        {
            if (image == null ||
                position.X < 0 || position.X >= image.PixelWidth ||
                position.Y < 0 || position.Y >= image.PixelHeight)
            {
                return Color.FromArgb(0, 0, 0, 0);
            }

            if (image.Format != PixelFormats.Bgra32)
            {
                image = new FormatConvertedBitmap(image, PixelFormats.Bgra32, null, 0);
            }

            byte[] pixels = new byte[4];
            // For Bgra32 the stride is width × 32 bits rounded up to whole bytes, for example 100
            // pixels → (3200 + 7) / 8 = 400 bytes.
            int stride = (image.PixelWidth * image.Format.BitsPerPixel + 7) / 8;

            // Get BGRA value of the specified pixel.
            image.CopyPixels(new Int32Rect((int)position.X, (int)position.Y, 1, 1), pixels, stride, 0);

            // The buffer holds blue, green, red, alpha in that order, so it is reversed into
            // FromArgb's alpha-first order.
            return Color.FromArgb(pixels[3], pixels[2], pixels[1], pixels[0]);
        }

        /// <summary>
        /// Returns null when either the item or the path is null. This holds even for an item that
        /// is itself an IVisibleShape. An item with no property of that name also gives null.
        /// </summary>
        private static IVisibleShape _QueryShapePropertyOnItem(object item, string shapeMemberPath)
        {
            IVisibleShape shape = null;
            if (item != null && shapeMemberPath != null)
            {
                if (item is IVisibleShape)
                {
                    shape = item as IVisibleShape;
                }
                else
                {
                    var property = _FindProperty(item.GetType(), shapeMemberPath);
                    if (property != null)
                    {
                        shape = property.GetValue(item) as IVisibleShape;
                    }
                }
            }
            return shape;
        }
        /// <summary>
        /// Returns a new list of the shapes the items carry, skipping items that yield none. A null
        /// source gives an empty list.
        /// </summary>
        private static IEnumerable<IVisibleShape> _ItemsSourceToVisibleShapes(IEnumerable itemsSource, string shapeMemberPath)
        {
            var shapes = new List<IVisibleShape>();
            if (itemsSource != null)
            {
                foreach (var item in itemsSource)
                {
                    var shape = _QueryShapePropertyOnItem(item, shapeMemberPath);
                    if (shape != null)
                    {
                        shapes.Add(shape);
                    }
                }
            }
            return shapes;
        }

        /// <summary>
        /// Removes the first control whose shape equals each shape. When none matches, Remove
        /// receives null and leaves ShapeControls unchanged.
        /// </summary>
        private void _RemoveItemsSourceControls(IEnumerable itemsSource, string shapeMemberPath)
        {
            foreach (var shape in _ItemsSourceToVisibleShapes(itemsSource, shapeMemberPath))
            {
                var control = ShapeControls.Where(x => x.Shape.Equals(shape)).FirstOrDefault();
                ShapeControls.Remove(control);
            }
        }
        /// <summary>
        /// Adds a control only for shapes that no existing control already shows, so repeated
        /// notifications or a shape added by Draw do not create duplicates.
        /// </summary>
        private void _AddItemsSourceControls(IEnumerable itemsSource, string shapeMemberPath)
        {
            foreach (var shape in _ItemsSourceToVisibleShapes(itemsSource, shapeMemberPath))
            {
                var control = ShapeControls.Where(x => x.Shape.Equals(shape)).FirstOrDefault();
                if (control == null)
                {
                    ShapeControls.Add(_ToShapeControl(this, shape));
                }
            }
        }

        /// <summary>
        /// Walks up from the collection's runtime type to the first generic type and uses its first
        /// type argument. For example, a class deriving from ObservableCollection&lt;T&gt; yields
        /// T. A collection with no generic type in its chain is treated as holding IVisibleShape,
        /// and a null collection yields null.
        /// </summary>
        private static Type _GetCollectionItemType(IEnumerable collection)
        {
            Type itemType = null;
            if (collection != null)
            {
                itemType = collection.GetType();
                bool isGenericType = itemType.IsGenericType;
                while (!isGenericType && itemType.BaseType != null)
                {
                    itemType = itemType.BaseType;
                    isGenericType = itemType.IsGenericType;
                }
                itemType = isGenericType ? itemType.GetGenericArguments()[0] : typeof(IVisibleShape);
            }
            return itemType;
        }
        private static MethodInfo _FindMethod(Type type, string methodName) 
            => type.GetMethod(methodName);
        private static PropertyInfo _FindProperty(Type type, string propertyName) 
            => type.GetProperty(propertyName);

        /// <summary>
        /// Hides the panel's public Children so children are managed only through ShapeControls.
        /// </summary>
        private new UIElementCollection Children => base.Children;

        private const string K_ADD_METHOD_NAME = "Add";
        private const string K_REMOVE_METHOD_NAME = "Remove";

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(DrawingControl),
            new PropertyMetadata(default(IEnumerable), _ItemsSourceUpdatedCallback));
        public IEnumerable ItemsSource
        {
            get => GetValue(ItemsSourceProperty) as IEnumerable;
            set => SetValue(ItemsSourceProperty, value);
        }
        /// <summary>
        /// Old controls are removed using the current ShapeMemberPath. Handlers are detached from
        /// the old collection and its items. Only the new collection's CollectionChanged is
        /// attached here; item PropertyChanged handlers are attached as items arrive through Add
        /// notifications.
        /// </summary>
        private static void _ItemsSourceUpdatedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DrawingControl;
            var oldItemsSource = e.OldValue as IEnumerable;
            var newItemsSource = e.NewValue as IEnumerable;
            {
                control._RemoveItemsSourceControls(oldItemsSource, control.ShapeMemberPath);
                if (oldItemsSource is INotifyCollectionChanged notifySource)
                {
                    notifySource.CollectionChanged -= control._ItemsSourceCollectionChanged;
                    foreach (var item in oldItemsSource.OfType<INotifyPropertyChanged>()) item.PropertyChanged -= control._ItemPropertyChanged;
                }
            }
            {
                control._AddItemsSourceControls(e.NewValue as IEnumerable, control.ShapeMemberPath);
                if (newItemsSource is INotifyCollectionChanged notifySource)
                {
                    notifySource.CollectionChanged += control._ItemsSourceCollectionChanged;
                }
            }
        }
        /// <summary>
        /// Keeps controls in step with ItemsSource changes. Move leaves the controls as they are.
        /// </summary>
        private void _ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _AddItemsSourceControls(e.NewItems, ShapeMemberPath);
                    foreach (var item in e.NewItems.OfType<INotifyPropertyChanged>()) item.PropertyChanged += _ItemPropertyChanged;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _RemoveItemsSourceControls(e.OldItems, ShapeMemberPath);
                    foreach (var item in e.OldItems.OfType<INotifyPropertyChanged>()) item.PropertyChanged -= _ItemPropertyChanged;
                    break;
                case NotifyCollectionChangedAction.Replace:
                    _RemoveItemsSourceControls(e.OldItems, ShapeMemberPath);
                    _AddItemsSourceControls(e.NewItems, ShapeMemberPath);
                    break;
                // ObservableCollection reports Reset with no OldItems. In that case the shapes to
                // drop are those shown but no longer in ItemsSource: shown {A, B, C} with source
                // {B} removes A and C.
                case NotifyCollectionChangedAction.Reset:
                    _RemoveItemsSourceControls(e.OldItems ?? ShapeControls.Select(x => x.Shape).Except(_ItemsSourceToVisibleShapes(ItemsSource, ShapeMemberPath)).ToList(), ShapeMemberPath);
                    break;
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs when an item's shape property is replaced. It first removes every control whose
        /// shape is not found in ItemsSource, which includes the item's previous shape. It then
        /// adds a control for the sender's new shape.
        /// </summary>
        private void _ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ShapeMemberPath)
            {
                _RemoveItemsSourceControls(ShapeControls.Select(x => x.Shape).Except(_ItemsSourceToVisibleShapes(ItemsSource, ShapeMemberPath)).ToList(), ShapeMemberPath);
                _AddItemsSourceControls(new[] { sender }, ShapeMemberPath);
            }
        }
        public static readonly DependencyProperty ShapeMemberPathProperty = DependencyProperty.Register(
            "ShapeMemberPath", typeof(string), typeof(DrawingControl),
            new PropertyMetadata(default(string), _ShapeMemberPathUpdatedCallback));
        public string ShapeMemberPath
        {
            get => GetValue(ShapeMemberPathProperty) as string;
            set => SetValue(ShapeMemberPathProperty, value);
        }
        /// <summary>
        /// Controls located through the old path are removed, then the same ItemsSource is read
        /// again through the new path.
        /// </summary>
        private static void _ShapeMemberPathUpdatedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DrawingControl)._RemoveItemsSourceControls((d as DrawingControl).ItemsSource, e.OldValue as string);
            (d as DrawingControl)._AddItemsSourceControls((d as DrawingControl).ItemsSource, e.NewValue as string);
        }
        /// <summary>
        /// Works like _ItemsSourceToVisibleShapes, except that items which are already shapes are
        /// kept even when the path is null.
        /// </summary>
        private static Collection<IVisibleShape> _CollectShapes(IEnumerable items, string shapeMemberPath)
        {
            var collection = new Collection<IVisibleShape>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    IVisibleShape shape = null;
                    if (item is IVisibleShape)
                    {
                        shape = item as IVisibleShape;
                    }
                    else if (shapeMemberPath != null)
                    {
                        var propertyInfo = item.GetType().GetProperty(shapeMemberPath);
                        if (propertyInfo != null)
                        {
                            shape = propertyInfo.GetValue(item) as IVisibleShape;
                        }
                    }
                    if (shape != null)
                    {
                        collection.Add(shape);
                    }
                }
            }
            return collection;
        }

        private ObservableCollection<VisibleShapeControl> _shapeControls = new ObservableCollection<VisibleShapeControl>();
        public ObservableCollection<VisibleShapeControl> ShapeControls
        {
            get => _shapeControls;
            private set => _shapeControls = value;
        }
        /// <summary>
        /// Mirrors ShapeControls into Children and sets Owner. Drawable controls get Z-index 3 and
        /// others 1, so a shape being drawn stays above the finished ones.
        /// </summary>
        private void ShapeControls_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var control = item as VisibleShapeControl;
                        control.Owner = this;
                        Children.Add(item as UIElement);
                        if (control is DrawableShapeControl)
                        {
                            Panel.SetZIndex(control, 3);
                        }
                        else
                        {
                            Panel.SetZIndex(control, 1);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        (oldItem as VisibleShapeControl).Owner = null;
                        Children.Remove(oldItem as UIElement);
                    }
                    break;
                // Uses the ShapeControls index as the Children index, so the two collections must
                // hold their controls in the same order. The new control keeps whatever Z-index it
                // already had.
                case NotifyCollectionChangedAction.Replace:
                    Children.RemoveAt(e.OldStartingIndex);
                    (e.OldItems[0] as VisibleShapeControl).Owner = null;
                    Children.Insert(e.OldStartingIndex, e.NewItems[0] as UIElement);
                    (e.NewItems[0] as VisibleShapeControl).Owner = this;
                    break;
                // Clear gives no OldItems, so the owners are reset from the current Children
                // before those are cleared.
                case NotifyCollectionChangedAction.Reset:
                    foreach (var shapeControl in e.OldItems ?? Children)
                    {
                        (shapeControl as VisibleShapeControl).Owner = null;
                    }
                    Children.Clear();
                    break;
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the first control whose shape equals the given one, or null.
        /// </summary>
        private VisibleShapeControl _GetMatchedShapeControl(IVisibleShape shape)
        {
            return _shapeControls.Where(x => x.Shape.Equals(shape)).FirstOrDefault();
        }
        /// <summary>
        /// Handles only Add and Remove; any other action changes nothing.
        /// </summary>
        private void Shapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _AddShapeIntoChildren(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _RemoveShapeFromChildren(e.OldItems);
                    break;
            }
        }
        /// <summary>
        /// Non-shape items are skipped, and shapes that already have a control are skipped as well.
        /// Adding to _shapeControls also raises ShapeControls_CollectionChanged, which the
        /// constructor subscribes.
        /// </summary>
        private void _AddShapeIntoChildren(IList items)
        {
            foreach (var item in items)
            {
                var shape = item as IVisibleShape;
                if (shape != null)
                {
                    var existedControl = _shapeControls.Where(x => x.Shape.Equals(shape)).FirstOrDefault();
                    if (existedControl == null)
                    {
                        var shapeControl = ShapeControlFactory.Create(shape.GetType(), shape);
                        shapeControl.Owner = this;
                        _shapeControls.Add(shapeControl);
                        Children.Add(shapeControl);

                        if (shapeControl is DrawableShapeControl)
                        {
                            Panel.SetZIndex(shapeControl, 3);
                        }
                        else
                        {
                            Panel.SetZIndex(shapeControl, 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each shape, clears the Owner of its first matching control, then takes the control
        /// out of both collections; shapes with no control are skipped.
        /// </summary>
        private void _RemoveShapeFromChildren(IList items)
        {
            foreach (var item in items)
            {
                var shape = item as IVisibleShape;
                if (shape != null)
                {
                    var shapeControl = _shapeControls.Where(x => x.Shape.Equals(shape)).FirstOrDefault();
                    if (shapeControl != null)
                    {
                        shapeControl.Owner = null;
                        _shapeControls.Remove(shapeControl);
                        Children.Remove(shapeControl);
                    }
                }
            }
        }
        /// <summary>
        /// The control type is chosen from the shape's runtime type. Owner is null when d is not a
        /// DrawingControl. The Z-index follows the same 3/1 rule as
        /// ShapeControls_CollectionChanged.
        /// </summary>
        private static VisibleShapeControl _ToShapeControl(DependencyObject d, IVisibleShape shape)
        {
            var shapeControl = ShapeControlFactory.Create(shape.GetType(), shape);
            shapeControl.Owner = d as DrawingControl;
            Panel.SetZIndex(shapeControl, (shapeControl is DrawableShapeControl) ? 3 : 1);
            return shapeControl;
        }
    }
}
