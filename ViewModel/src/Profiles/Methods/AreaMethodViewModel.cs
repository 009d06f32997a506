/*
 * Computes the trapezoid-rule area under the profile between a two-point selection, and writes it
 * to XML. TwoPointMethodBase picks Start and End from the full Series, and _UpdateSelectedSeries
 * copies the points between them into SelectedSeries. Assigning SelectedSeries makes MethodBase
 * call Compute, which sums trapezoids over Series indices and publishes Area.
 */
using System;

namespace ViewModel.Profiles.Methods {
    public class AreaMethodViewModel : TwoPointMethodBase {
        private double _area;
        public double Area {
            get => _area;
            set { _area = value; OnPropertyChanged("Area"); }
        }


        public override void Compute() {
            // Without both endpoints and a series there is nothing to integrate, so Area keeps its
            // previous value.
            if (Start == null || End == null || Series == null) return;

            int startIndex = Series.IndexOf(Start),
                endIndex = Series.IndexOf(End);

            if (Start != null && End != null && Series != null) {
                // Selected Series에서는 기존 프로파일 포인트를 필터링하여 포함하고 있기 때문에.
                // Start 와 End지점은 반드시 전체 프로파일 포인트에서나 있어야 한다. 
                // 또한 마지막 지점은 area에서 제외한다.
                try {
                    double area = 0;
                    // Segment i joins points i and i+1, and the loop stops before the segment that
                    // ends at endIndex; for example, startIndex 2 and endIndex 5 sum only segments
                    // 2–3 and 3–4.
                    for (int i = startIndex; i < endIndex - 1; i++) {
                        var startPoint = Series[i];
                        var endPoint = Series[i + 1];

                        // A segment that touches a masked point is skipped entirely, so masked
                        // gaps add nothing instead of NaN.
                        if (!startPoint.IsMask && !endPoint.IsMask) {
                            var width = endPoint.X - startPoint.X;
                            var height = (startPoint.Y + endPoint.Y) / 2;
                            area += (width * height);
                        }
                    }

                    Area = area;
                }
                catch (Exception ex) {
                    // Breaks into the debugger, then rethrows so the caller still receives the
                    // original exception.
                    System.Diagnostics.Debugger.Break();
                    throw;
                }
            }
        }

        public override System.Xml.XmlNode WriteXml(System.Xml.XmlDocument doc) {
            System.Xml.XmlNode node = base.WriteXml(doc);
            (node as System.Xml.XmlElement).SetAttribute("Type", this.GetType().Name);
            // Appended after the base's SelectedSeries node, which has to stay the first child
            // because MethodBase.ReadXml reads ChildNodes[0].
            node.AppendChild(XmlGenerator.ProfileToNode(doc, this));
            return node;
        }

        protected override Series.ISeries _UpdateSelectedSeries(Series.ProfilePoint start, Series.ProfilePoint end) {
            Series.PointSeries series = new Series.PointSeries();
            int endIndex = 0;
            try {
                if (start != null && end != null) {
                    // Indices come from the Start and End properties, which the Start and End
                    // setters assign before calling here; Start's index is picked from the smaller
                    // ratio.
                    int startIndex = Series.IndexOf(Start);
                    endIndex = Series.IndexOf(End);

                    // The range is inclusive, so the selection holds both endpoints; indices 10 to
                    // 20 give 11 points.
                    for (int i = startIndex; i <= endIndex; i++) {
                        series.Add(Series[i]);
                    }
                }
            }
            catch (Exception ex) {
                System.Diagnostics.Debugger.Break();
                throw;
            }
            return series;
        }
    }
}
