/*
 * Draws a profile series with its own OnRender. Masked or NaN points break the line, the method's
 * SelectedSeries is drawn over it in orange-red, and the start and end of a two-point method
 * appear as green vertical lines. Each render recomputes the plot rectangle and the data ranges
 * that _ToScreen uses, so mouse handling depends on the last render. Mouse events hit-test those
 * lines and then raise the behavior registered for the method's exact type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Charts;
using beldeVan.ContentControls.Analysis.Profiles.Converters;
using beldeVan.ContentControls.Analysis.Profiles.MethodBehaviors;
using ViewModel.Profiles.Methods;
using ViewModel.Profiles.Series;

namespace beldeVan.CommonControls
{
    /// <summary>
    /// Chart of a series (X distance, Y height) with the selected method's constant lines and selected series.
    /// Mouse events raise the behavior of the method's kind.
    /// </summary>
    public class SeriesViewer : ChartControl
    {
        /// <summary>
        /// Sizes in pixels: the axis width leaves room for the Y labels, the axis height for the X
        /// labels, and the hit distance is the horizontal tolerance for grabbing a line.
        /// </summary>
        private const double K_MARGIN = 8, K_AXIS_WIDTH = 56, K_AXIS_HEIGHT = 20, K_HIT_DISTANCE = 4;

        /// <summary>
        /// Lookup uses the exact runtime type, so a subclass of these methods finds no behavior and
        /// its mouse events do nothing.
        /// </summary>
        private readonly Dictionary<Type, SeriesBehaviorBase> _behaviors = new Dictionary<Type, SeriesBehaviorBase>
        {
            { typeof(DistanceMethodViewModel), new DistanceMethodBehavior() },
            { typeof(AreaMethodViewModel), new AreaMethodBehavior() },
            { typeof(TiltCorrectionMethod), new TiltCorrectionMethodBehavior() },
        };
        private readonly DistanceSelectedSeriesConverter _distanceSelectedSeriesConverter = new DistanceSelectedSeriesConverter();
        /// <summary>
        /// Used here only to hold X values for drawing and hit testing.
        /// </summary>
        private readonly ConstantLine _startLine = new ConstantLine(), _endLine = new ConstantLine();
        private Rect _plotArea;
        /// <summary>
        /// Data ranges from the last render; they are NaN when it had no valid points.
        /// </summary>
        private double _minX, _maxX, _minY, _maxY;

        /// <summary>
        /// AffectsRender redraws when a new series object is set, but not when the points inside
        /// the same series change.
        /// </summary>
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            "Series", typeof(ISeries), typeof(SeriesViewer),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public ISeries Series
        {
            get => GetValue(SeriesProperty) as ISeries;
            set => SetValue(SeriesProperty, value);
        }

        public static readonly DependencyProperty MethodProperty = DependencyProperty.Register(
            "Method", typeof(IMethodModel), typeof(SeriesViewer), new PropertyMetadata(null, _MethodChanged));
        public IMethodModel Method
        {
            get => GetValue(MethodProperty) as IMethodModel;
            set => SetValue(MethodProperty, value);
        }

        private static void _MethodChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewer = (SeriesViewer)d;
            if (e.OldValue is INotifyPropertyChanged oldMethod)
            {
                oldMethod.PropertyChanged -= viewer._Method_PropertyChanged;
            }
            if (e.NewValue is INotifyPropertyChanged newMethod)
            {
                newMethod.PropertyChanged += viewer._Method_PropertyChanged;
            }
            // Called with nulls to update the lines for the new method at once, which clears them
            // when the new method is null or not a two-point method.
            viewer._Method_PropertyChanged(null, null);
        }

        private void _Method_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two-point methods have a start and an end; any other method sets both line
            // values to null, which hides the lines.
            var method = Method as TwoPointMethodBase;
            _startLine.Value = method?.Start?.X;
            _endLine.Value = method?.End?.X;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
            // Math.Max keeps the plot area at least one pixel wide and high; for example,
            // ActualWidth 50 gives 50 − 56 − 8 = −14, which is raised to 1.
            _plotArea = new Rect(K_AXIS_WIDTH, K_MARGIN,
                Math.Max(1, ActualWidth - K_AXIS_WIDTH - K_MARGIN), Math.Max(1, ActualHeight - K_AXIS_HEIGHT - K_MARGIN));
            drawingContext.DrawRectangle(null, new Pen(Brushes.Gray, 1), _plotArea);

            // Resetting first means an empty series leaves the ranges NaN, so _ToScreen returns
            // NaN and no hit test matches.
            _minX = _maxX = _minY = _maxY = double.NaN;
            var validPoints = Series?.Where(p => !p.IsMask && !double.IsNaN(p.Y)).ToList();
            if (validPoints == null || validPoints.Count == 0)
                return;

            // The X range spans every point, including masked ones, while Y uses only valid
            // points, so masked gaps at the ends still take up horizontal space.
            _minX = Series.Min(p => p.X);
            _maxX = Series.Max(p => p.X);
            _minY = validPoints.Min(p => p.Y);
            _maxY = validPoints.Max(p => p.Y);
            // A flat range is widened by 1 to avoid dividing by zero; for example, if every Y is
            // 3.0, then 3.0 maps to the plot bottom and 4.0 to the top.
            if (_maxX == _minX) _maxX += 1;
            if (_maxY == _minY) _maxY += 1;

            _DrawLabel(drawingContext, _maxY, new Point(_plotArea.Left - 2, _plotArea.Top), true);
            _DrawLabel(drawingContext, _minY, new Point(_plotArea.Left - 2, _plotArea.Bottom - 12), true);
            _DrawLabel(drawingContext, _minX, new Point(_plotArea.Left, _plotArea.Bottom + 2), false);
            _DrawLabel(drawingContext, _maxX, new Point(_plotArea.Right, _plotArea.Bottom + 2), true);

            drawingContext.DrawGeometry(null, new Pen(Brushes.SteelBlue, 1), _ToGeometry(Series));

            var selectedSeries = (Method as MethodBase)?.SelectedSeries;
            // For distance methods with at least two selected points, the converter's result
            // replaces the raw selection before it is drawn.
            if (Method is DistanceMethodViewModel && selectedSeries?.Count >= 2)
            {
                selectedSeries = (ISeries)_distanceSelectedSeriesConverter.Convert(selectedSeries, typeof(ISeries), null, CultureInfo.CurrentCulture);
            }
            if (selectedSeries != null)
            {
                drawingContext.DrawGeometry(null, new Pen(Brushes.OrangeRed, 2), _ToGeometry(selectedSeries));
            }

            // The lines are drawn after the series so they stay on top; _minY only gives _ToScreen
            // a Y value, and only its X result is used.
            foreach (var line in new[] { _startLine, _endLine }.Where(x => x.Value != null))
            {
                double x = _ToScreen((double)line.Value, _minY).X;
                drawingContext.DrawLine(new Pen(Brushes.ForestGreen, 1), new Point(x, _plotArea.Top), new Point(x, _plotArea.Bottom));
            }
        }

        private void _DrawLabel(DrawingContext drawingContext, double value, Point position, bool isRightAligned)
        {
            var text = new FormattedText(value.ToString("G4"), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 10, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(text, new Point(position.X - (isRightAligned ? text.Width : 0), position.Y));
        }

        private Point _ToScreen(double x, double y)
        {
            // Maps linearly from data to plot pixels, with Y flipped so greater heights are drawn
            // higher; _minX maps to the left edge and _maxX to the right edge.
            return new Point(
                _plotArea.Left + (x - _minX) / (_maxX - _minX) * _plotArea.Width,
                _plotArea.Bottom - (y - _minY) / (_maxY - _minY) * _plotArea.Height);
        }

        private StreamGeometry _ToGeometry(IEnumerable<ProfilePoint> series)
        {
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // Starts true so the first valid point begins a figure; each masked or NaN point
                // ends the current run, and the next valid point starts a new open, unfilled
                // figure.
                bool isBroken = true;
                foreach (var point in series)
                {
                    if (point.IsMask || double.IsNaN(point.Y))
                    {
                        isBroken = true;
                        continue;
                    }

                    if (isBroken)
                        context.BeginFigure(_ToScreen(point.X, point.Y), false, false);
                    else
                        context.LineTo(_ToScreen(point.X, point.Y), true, false);
                    isBroken = false;
                }
            }
            geometry.Freeze();
            return geometry;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events arriving while a line is dragged
            // outside the control.
            if (_Raise<OnPreviewMouseLeftButtonDown>(e).InConstantLine)
            {
                CaptureMouse();
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            _Raise<OnPreviewMouseLeftButtonUp>(e);
            ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e) => _Raise<OnPreviewMouseMove>(e);

        private ChartHitInfo _Raise<THandler>(MouseEventArgs e) where THandler : Delegate
        {
            var position = e.GetPosition(this);
            // The first line within K_HIT_DISTANCE pixels wins, so the start line is chosen when
            // both lines overlap; when nothing is hit, the ChartHitInfo is built from null.
            var hitInfo = new ChartHitInfo(new[] { _startLine, _endLine }
                .FirstOrDefault(x => x.Value != null && Math.Abs(_ToScreen((double)x.Value, _minY).X - position.X) <= K_HIT_DISTANCE));

            if (Method != null && _behaviors.TryGetValue(Method.GetType(), out SeriesBehaviorBase behavior))
            {
                behavior.Raise<THandler>(Method, new SeriesViewerEventArgs(hitInfo, e.MouseDevice,
                    new XYDiagram2D(_plotArea, _minX, _maxX), position));
            }

            return hitInfo;
        }
    }
}
