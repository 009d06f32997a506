/*
 * Makes the constant lines on a tilt-correction method's chart draggable and maps their positions
 * to the method's Ratio0 and Ratio1. The selected-line field links the handlers. The press handler
 * fills it when the hit lands on a constant line, the move handler acts only while it is filled,
 * and the release handler empties it. The item passed to the move handler must be a
 * TiltCorrectionMethod, because the handler casts it before the try block.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Charts;
using beldeVan.CommonControls;
using ViewModel.Profiles.Methods;

namespace beldeVan.ContentControls.Analysis.Profiles.MethodBehaviors
{
    public class TiltCorrectionMethodBehavior : SeriesBehaviorBase
    {
        private ConstantLine _selectedConstantLine;

        private void OnPreviewMouseLeftButtonDown_ConstantLine(object item, SeriesViewerEventArgs e)
        {
            if (e.HitInfo == null)
                return;

            var hit = e.HitInfo;

            if (hit.InConstantLine)
            {
                _selectedConstantLine = hit.ConstantLine;
                e.Mouse.SetCursor(Cursors.ScrollWE);
            }
        }

        private void OnPreviewMouseLeftButtonUp_ConstantLine(object item, SeriesViewerEventArgs e)
        {
            _selectedConstantLine = null;
            e.Mouse.SetCursor(Cursors.Arrow);
        }

        private void OnPreviewMouseMove_ConstantLine(object item, SeriesViewerEventArgs e)
        {
            if (e.HitInfo != null
                && e.HitInfo.InConstantLine)
            {
                e.Mouse.SetCursor(Cursors.ScrollWE);
            }

            if (_selectedConstantLine == null)
                return;


            var method = (TiltCorrectionMethod)item;

            DiagramCoordinates coordinates = e.XYDiagram.PointToDiagram(e.PositionOnChart);

            var nearestPoint = SeriesViewerEventArgs.NearestPoint(method.Series, coordinates);

            try
            {
                // Comparing the line's value with Start.X tells which end is being dragged: a
                // match updates Ratio0, and anything else updates Ratio1.
                if (_selectedConstantLine.Value.Equals(method.Start.X))
                {
                    int index = method.Series.IndexOf(nearestPoint);

                    // For example, index 10 in a 50-point series gives 10 / 50.0 = 0.2. The cast
                    // to double keeps integer division from truncating the fraction to 0.
                    method.Ratio0 = index / (double)(method.Series.Count);
                }
                else
                {
                    int index = method.Series.IndexOf(nearestPoint);

                    method.Ratio1 = index / (double)(method.Series.Count);
                }
            }
            catch (Exception) { }
        }

        public TiltCorrectionMethodBehavior()
        {
            Add(new OnPreviewMouseLeftButtonDown(OnPreviewMouseLeftButtonDown_ConstantLine));
            Add(new OnPreviewMouseLeftButtonUp(OnPreviewMouseLeftButtonUp_ConstantLine));
            Add(new OnPreviewMouseMove(OnPreviewMouseMove_ConstantLine));
        }
    }
}
