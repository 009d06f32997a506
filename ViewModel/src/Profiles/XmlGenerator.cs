/*
 * Converts shape geometries and profile-method selections to XML and back. Positions are stored as
 * percentages so they can be reapplied to a surface or series of a different size. Geometry
 * coordinates are stored as a percentage of (Width−1) or (Height−1) and written with the invariant
 * culture. Profile indices are stored as a percentage of the series Count. NodeToShapePoint and
 * NodeToProfilePoint undo these conversions when reading.
 */
using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Lines;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using ViewModel.Profiles.Methods;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles
{
    public static class XmlGenerator
    {
        /// <summary>
        /// Produces a Surface element whose Type attribute is the geometry's class name, or empty
        /// when geometry is null. A line adds Start and End attributes, and an ellipse adds Center
        /// and Radius. Any other geometry gets only Type. For example, StartPoint.X = 255.7 on a
        /// width of 512 is floored to 255 and written as 255/511·100 ≈ 49.9.
        /// </summary>
        public static XmlNode GeometryToNode(System.Xml.XmlDocument doc, Next.Net.Surface surface, System.Windows.Media.Geometry geometry)
        {
            // 상위 노드 생성
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "Surface", "");

            string strType = string.Empty;
            if (geometry != null)
            {
                strType = geometry.GetType().Name;
                if (geometry is System.Windows.Media.LineGeometry)
                {
                    string startX = (Math.Floor((geometry as System.Windows.Media.LineGeometry).StartPoint.X) / (surface.Width - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    string startY = (Math.Floor((geometry as System.Windows.Media.LineGeometry).StartPoint.Y) / (surface.Height - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    (root as XmlElement).SetAttribute("Start", startX + "," + startY);

                    string endX = (Math.Floor((geometry as System.Windows.Media.LineGeometry).EndPoint.X) / (surface.Width - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    string endY = (Math.Floor((geometry as System.Windows.Media.LineGeometry).EndPoint.Y) / (surface.Height - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    (root as XmlElement).SetAttribute("End", endX + "," + endY);
                }
                else if (geometry is System.Windows.Media.EllipseGeometry)
                {
                    // 원의 중심
                    string centerX = (Math.Floor((geometry as System.Windows.Media.EllipseGeometry).Center.X) / (surface.Width - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    string centerY = (Math.Floor((geometry as System.Windows.Media.EllipseGeometry).Center.Y) / (surface.Height - 1) * 100.0).ToString(CultureInfo.InvariantCulture);
                    (root as XmlElement).SetAttribute("Center", centerX + "," + centerY);

                    // Radius
                    string sRadiusX = (geometry as System.Windows.Media.EllipseGeometry).RadiusX.ToString(CultureInfo.InvariantCulture);
                    string sRadiusY = (geometry as System.Windows.Media.EllipseGeometry).RadiusY.ToString(CultureInfo.InvariantCulture);
                    (root as XmlElement).SetAttribute("Radius", sRadiusX + "," + sRadiusY);
                }
            }

            (root as XmlElement).SetAttribute("Type", strType);

            return root;
        }

        /// <summary>
        /// Records where Start, End and each selected point sit in the series, each as
        /// index/Count·100. For example, index 50 of 200 is stored as 25. These numbers use the
        /// current culture's ToString, and NodeToProfilePoint reads them back with the current
        /// culture as well.
        /// </summary>
        public static XmlNode ProfileToNode(System.Xml.XmlDocument doc, TwoPointMethodBase methodBase)
        {
            // 상위 노드 생성
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "MethodPoints", "");
            XmlNode points = doc.CreateNode(XmlNodeType.Element, "Points", "");

            // 전체 지점 중에 Start, End 지점의 인덱스 구하기 (XML File의 용량을 줄이기 위해 100을 기준으로 Convert 시킴.)
            double dStart = ((double)methodBase.Series.IndexOf(methodBase.Start) / (double)methodBase.Series.Count) * 100.0;
            double dEnd = ((double)methodBase.Series.IndexOf(methodBase.End) / (double)methodBase.Series.Count) * 100.0;

            // Start, End의 index convert 시킨 값을 저장.
            (points as XmlElement).SetAttribute("Start", dStart.ToString());
            (points as XmlElement).SetAttribute("End", dEnd.ToString());
            root.AppendChild(points);

            // 계산에 사용된 지점들 Node 생성
            XmlNode selectedPoints = doc.CreateNode(XmlNodeType.Element, "SelectedPoints", "");
            // Each selected point becomes its own Point child holding its percentage position in
            // the full Series.
            foreach (var point in methodBase.SelectedSeries)
            {
                // 계산에 사용된 지점 Node 생성
                XmlNode xmlPoint = doc.CreateNode(XmlNodeType.Element, "Point", "");

                double pointIdx = ((double)methodBase.Series.IndexOf(point) / (double)methodBase.Series.Count) * 100.0;

                xmlPoint.InnerText = pointIdx.ToString();

                selectedPoints.AppendChild(xmlPoint);
            }

            root.AppendChild(selectedPoints);

            return root;
        }

        /// <summary>
        /// Reverses the percentage from ProfileToNode: 25 on a series of 200 gives Round(50) =
        /// element 50. Rounding absorbs the inexact division. When the series has the same Count as
        /// when it was written, the original index comes back.
        /// </summary>
        public static ProfilePoint NodeToProfilePoint(string strPoint, ISeries series)
        {
            // 목표 - Start, End 실제 Profile Point 값을 추출
            // Start, End 값을 불러오고
            // 현재 Profile point의 전체 개수의 비율로 계산 
            double dPoint = Convert.ToDouble(strPoint);
            // 현재 Profile Point의 개수로 계산
            return series.ElementAt((int)Math.Round(dPoint * series.Count / 100.0));
        }

        /// <summary>
        /// Parses an "x,y" percentage pair with the invariant culture and maps it onto this
        /// surface's pixel grid. For example, 49.9 on a width of 512 gives Round(49.9·511/100) =
        /// Round(254.99) = 255.
        /// </summary>
        public static Next.Net.WPF.Controls.DrawingControls.Point NodeToShapePoint(string strPoint, Next.Net.Surface surface)
        {
            Next.Net.WPF.Controls.DrawingControls.Point resultPoint = new Next.Net.WPF.Controls.DrawingControls.Point(0.0, 0.0);

            // 목표 - Center point 값을 추출
            // 받은 Surface 크기와 nodePoint의 비율을 계산하여 적용 한다.
            // 가져온 Center의 X, Y와 전체 surface의 크기의 비율로 계산
            string[] strPointArr = strPoint.Split(',');

            resultPoint.X = Math.Round((Convert.ToDouble(strPointArr[0], CultureInfo.InvariantCulture) * (surface.Width - 1) / 100.0));
            resultPoint.Y = Math.Round((Convert.ToDouble(strPointArr[1], CultureInfo.InvariantCulture) * (surface.Height - 1) / 100.0));

            return resultPoint;
        }
    }
}
