/*
 * Code-behind for a 2D geometry view that pairs a list of measured shapes, geometryListBox, with
 * the shape controls of the viewer _viewer2D, and keeps at most one shape control visible: the one
 * at the same position as the selected list entry. Clicks on the application-wide geometry menu
 * start drawing a new shape and move the selection to the newest entry. Delete buttons remove
 * entries from the worksheet bound as DataContext. Saving groups the results by the runtime type
 * name of each shape and writes them either to one CSV file or to an Excel workbook through Office
 * interop, with one sheet per shape type. A template selector picks the result template for each
 * list entry by the same shape types.
 */
using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;
using Next.Net.WPF.Controls.Shapes;
using Next.Net.WPF.Controls.Viewers;
using beldeVan.CommonControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using ViewModel.Geometry2D;
using ViewModel.Menus;
using ViewModel.WorkSheets;

namespace beldeVan.ContentControls._2DGeometry
{
    /// <summary>
    /// Uc2DGeometry.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Uc2DGeometry : UserControl
    {
        /// <summary>
        /// Entry whose shape is shown. It survives a list selection that turns null while the entry
        /// is still listed, and is cleared by the delete handler before its entry is removed.
        /// </summary>
        private Geometry2DViewModel SelectedItem { get; set; }

        /// <summary>
        /// The button handler is attached to the shared "2DGeometryMenus" resource found through
        /// Application.Current, not to anything in this control's DataContext.
        /// </summary>
        public Uc2DGeometry()
        {
            InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler((o, e) =>
            {
            });


            (Application.Current.FindResource("2DGeometryMenus") as Geometry2DMenuCollection).OnButtonClickEvent += OnGeometry2DButtonEventHandler;

        }

        /// <summary>
        /// Runs only when a DataContext is set. It hides every shape control, has the viewer draw
        /// the clicked menu's DrawType, then selects and scrolls to the last entry of the list's
        /// collection. LastOrDefault gives null when that collection is empty.
        /// </summary>
        private void OnGeometry2DButtonEventHandler(object sender, EventArgs args)
        {
            if (this.DataContext == null)
                return;

           
            foreach (VisibleShapeControl item in _viewer2D.ShapeControls)
            {
                item.Visibility= Visibility.Hidden;
            }

            var menu = sender as Geometry2DMenuViewModel;



            // The sender must be a Geometry2DMenuViewModel; otherwise menu is null and reading
            // DrawType throws.
            _viewer2D.Draw(menu.DrawType);

            var lastitem = (geometryListBox.ItemsSource as Geometry2DCollection).LastOrDefault();

            geometryListBox.SelectedItem = lastitem;
            geometryListBox.ScrollIntoView(lastitem);
        }

        /// <summary>
        /// Shows only the shape of the remembered entry. An empty list leaves all visibilities as
        /// they are.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ListBox).Items.Count == 0)
                return;

            // The remembered entry changes when the list has a selection, or when the remembered
            // entry is gone from the list. For example, if a click clears the list selection while
            // entry A is still listed, SelectedItem stays A and A's shape is shown again below.
            if ((sender as ListBox).SelectedItem != null || !(sender as ListBox).Items.Contains(SelectedItem))
            {
                SelectedItem = (sender as ListBox).SelectedItem as Geometry2DViewModel;
            }

            foreach (VisibleShapeControl item in _viewer2D.ShapeControls)
            {
                item.Visibility = Visibility.Hidden;
            }

            if (SelectedItem == null)
                return;


            // The shape control is found by the entry's position in the collection, so
            // ShapeControls must hold one control per entry in the same order. Entry 2 shows
            // ShapeControls[2].
            int idx = (((sender as ListBox).ItemsSource as Geometry2DCollection).IndexOf(SelectedItem));
            _viewer2D.ShapeControls[idx].Visibility = Visibility.Visible;

        }

        /// <summary>
        /// The button's DataContext is the row's entry, and this control's DataContext must be a
        /// WorkSheet whose Geometry2D collection owns the entries.
        /// </summary>
        private void GeometryResult_Delete_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            var worksheet = this.DataContext as WorkSheet;

            // Forgetting the entry first keeps the selection handler from holding on to an entry
            // that is no longer in the list.
            if (SelectedItem != null && SelectedItem.Equals(button.DataContext as Geometry2DViewModel))
            {
                SelectedItem = null;
            }

            worksheet.Geometry2D.Remove(button.DataContext as Geometry2DViewModel);

        }

        /// <summary>
        /// Refuses to save when there are no results, or when any result still has a null
        /// Roughness. Otherwise it asks for a file name and writes Excel for ".xlsx" and CSV for
        /// ".csv", comparing case-insensitively. Any other extension writes nothing.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {

            var collection = geometryListBox.ItemsSource as Geometry2DCollection;

            if (collection == null || collection.Count() == 0)
            {
                var yesNoWindow = new YesNoWindow("Alert", "There are no calculated results.", MessageBoxButton.OK);
                yesNoWindow.ShowDialog();

                return;
            }



            // A single entry with a null Roughness blocks the whole save, because every writer
            // reads Roughness for each row.
            if (collection.Where(x => x.GeometryResult.Roughness == null).Count() > 0)
            {
                var yesNoWindow = new YesNoWindow("Alert", "Calculation is not complete. Please proceed after completion.", MessageBoxButton.OK);
                yesNoWindow.ShowDialog();

                return;
            }

            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Title = "Save Geoemtry Result";
            sfd.Filter = "CSV(*.csv)|*.csv";


            if (sfd.ShowDialog() == true)
            {
                var extension = System.IO.Path.GetExtension(sfd.FileName).ToLower();

                if (extension == ".xlsx")
                {
                    Geometry_WriteExcel(collection, sfd);
                }
                else if (extension == ".csv")
                {
                    Geometry_WriteCSV(collection, sfd);
                }
            }
        }

        /// <summary>
        /// All rows go into one file under a single 16-column header: type, the shape measures, the
        /// five roughness values, and three lengths. Groups whose key matches none of the four
        /// names are skipped. Any exception is caught and its message is shown instead of the
        /// completion notice.
        /// </summary>
        private void Geometry_WriteCSV(Geometry2DCollection collection, Microsoft.Win32.SaveFileDialog sfd)
        {
            try
            {

                // The key is the runtime class name of Shape, such as "TriangleShape". GroupBy
                // keeps the groups in the order their first entries appear, so rows of one shape
                // type are written together.
                var grps = collection.GroupBy(x => x.Shape.GetType().Name);

                using (var csvFile = new StreamWriter(sfd.FileName))
                {
                    csvFile.WriteLine("Type,Distance, Area, Radius, Circumference ,Round,Height,Width, Ra, Rp, Rv, Rq, Rz, Length1, Length2, Length3");

                    foreach (var grp in grps)
                    {


                        if (grp.Key == "TriangleShape")
                        {
                            WriteCSVTriangleResult(csvFile, grp);
                        }
                        else if (grp.Key == "EllipseShape")
                        {

                            WriteCSVEllipseResult(csvFile, grp);
                        }
                        else if (grp.Key == "RectangleShape")
                        {
                            WriteCSVRectangleResult(csvFile, grp);
                        }
                        else if (grp.Key == "LineShape")
                        {
                            WriteCSVLineResult(csvFile, grp);
                        }


                    }

                }

                var yesNoWindow = new YesNoWindow("Save CSV", "CSV saving is complete.", MessageBoxButton.OK);
                yesNoWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                var yesNoWindow = new YesNoWindow("Save CSV Error", ex.Message, MessageBoxButton.OK);
                yesNoWindow.ShowDialog();

            }
        }

        /// <summary>
        /// Fills column 1, column 2 (Distance) and the roughness columns 9 to 13. The seven commas
        /// after Distance leave columns 3 to 8 empty. The length columns are left off the end of
        /// the row.
        /// </summary>
        private void WriteCSVLineResult(StreamWriter csvFile, IGrouping<string, Geometry2DViewModel> items)
        {
            foreach (var item in items)
            {
                csvFile.WriteLine("Line, " +
                                  (item.GeometryResult as GeometryLineResultModel).Distance.ToString() + ",,,,,,," +
                                  item.GeometryResult.Roughness.Ra.ToString() + "," +
                                  item.GeometryResult.Roughness.Rp.ToString() + "," +
                                  item.GeometryResult.Roughness.Rv.ToString() + "," +
                                  item.GeometryResult.Roughness.Rq.ToString() + "," +
                                  item.GeometryResult.Roughness.Rz.ToString());

            }

        }

        /// <summary>
        /// Column 2 is blank and column 3 holds Area. Columns 4 and 5 are left empty, then Round,
        /// Height and Width fill columns 6 to 8, and roughness fills columns 9 to 13.
        /// </summary>
        private void WriteCSVRectangleResult(StreamWriter csvFile, IGrouping<string, Geometry2DViewModel> items)
        {
            foreach (var item in items)
            {
                csvFile.WriteLine("Rectangle, ," +
                                   (item.GeometryResult as GeometryRectangleResultModel).Area.ToString() + ",,," +
                                   (item.GeometryResult as GeometryRectangleResultModel).Round.ToString() + "," +
                                   (item.GeometryResult as GeometryRectangleResultModel).Height.ToString() + "," +
                                   (item.GeometryResult as GeometryRectangleResultModel).Width.ToString() + "," +
                                   item.GeometryResult.Roughness.Ra.ToString() + "," +
                                   item.GeometryResult.Roughness.Rp.ToString() + "," +
                                   item.GeometryResult.Roughness.Rv.ToString() + "," +
                                   item.GeometryResult.Roughness.Rq.ToString() + "," +
                                   item.GeometryResult.Roughness.Rz.ToString());


            }


        }

        /// <summary>
        /// Area, Radius and Circumference fill columns 3 to 5, the three blank fields cover columns
        /// 6 to 8, and roughness starts at column 9.
        /// </summary>
        private void WriteCSVEllipseResult(StreamWriter csvFile, IGrouping<string, Geometry2DViewModel> items)
        {
            foreach (var item in items)
            {
                csvFile.WriteLine("Ellipse, , " +
                                  (item.GeometryResult as GeometryEllipseResultModel).Area.ToString() + "," +
                                  (item.GeometryResult as GeometryEllipseResultModel).Radius.ToString() + "," +
                                  (item.GeometryResult as GeometryEllipseResultModel).Circumference.ToString() + ", , , ," +
                                  item.GeometryResult.Roughness.Ra.ToString() + "," +
                                  item.GeometryResult.Roughness.Rp.ToString() + "," +
                                  item.GeometryResult.Roughness.Rv.ToString() + "," +
                                  item.GeometryResult.Roughness.Rq.ToString() + "," +
                                  item.GeometryResult.Roughness.Rz.ToString());

            }


        }

        /// <summary>
        /// Area goes in column 3 and five empty fields cover columns 4 to 8. Roughness fills
        /// columns 9 to 13, and the first three entries of Length fill columns 14 to 16.
        /// </summary>
        private void WriteCSVTriangleResult(StreamWriter csvFile, IGrouping<string, Geometry2DViewModel> items)
        {

            foreach (var item in items)
            {
                csvFile.WriteLine("Triangle, ," +
                                  (item.GeometryResult as GeometryTriangleResultModel).Area.ToString() + ",,,,,," +
                                  item.GeometryResult.Roughness.Ra.ToString() + "," +
                                  item.GeometryResult.Roughness.Rp.ToString() + "," +
                                  item.GeometryResult.Roughness.Rv.ToString() + "," +
                                  item.GeometryResult.Roughness.Rq.ToString() + "," +
                                  item.GeometryResult.Roughness.Rz.ToString() + "," +
                                  (item.GeometryResult as GeometryTriangleResultModel).Length[0].ToString() + "," +
                                  (item.GeometryResult as GeometryTriangleResultModel).Length[1].ToString() + "," +
                                  (item.GeometryResult as GeometryTriangleResultModel).Length[2].ToString());

            }

        }




        /// <summary>
        /// Starts an Excel instance with alerts and user interaction turned off and adds a new
        /// workbook. It then adds one sheet per group, named after the group key, and fills it if
        /// the key is one of the four known names; an unknown key still gets an empty sheet. Last,
        /// it deletes the default sheet, saves, closes and quits. On any exception Excel is quit
        /// without saving and the message is shown.
        /// </summary>
        private void Geometry_WriteExcel(Geometry2DCollection collection, Microsoft.Win32.SaveFileDialog sfd)
        {
            Microsoft.Office.Interop.Excel.Application excelapp = null;
            try
            {
                excelapp = new Microsoft.Office.Interop.Excel.Application();

                excelapp.DisplayAlerts = false; //경고 메시지 끄기 


                excelapp.Interactive = false; //포커스 이동 방지


                var workbook = excelapp.Workbooks.Add();

                var grps = collection.GroupBy(x => x.Shape.GetType().Name);

                int _cnt = 1;
                foreach (var grp in grps)
                {
                    // Each new sheet goes after the sheet at position _cnt. With groups Triangle
                    // then Line, TriangleShape is added after Sheet1 (position 1) and LineShape
                    // after TriangleShape (position 2). The sheets then run in group order behind
                    // the default sheet.
                    Microsoft.Office.Interop.Excel.Worksheet ws = workbook.Worksheets.Add(Type.Missing, workbook.Worksheets[_cnt]);
                    ws.Name = grp.Key;

                    if (grp.Key == "TriangleShape")
                    {
                        WriteWSTriangleResult(ws, grp);
                    }
                    else if (grp.Key == "EllipseShape")
                    {
                        WriteWSEllipseResult(ws, grp);
                    }
                    else if (grp.Key == "RectangleShape")
                    {
                        WriteWSRectangleResult(ws, grp);
                    }
                    else if (grp.Key == "LineShape")
                    {
                        WriteWSLineResult(ws, grp);
                    }

                    _cnt++;

                }



                // Removes the workbook's starting sheet, found by the name "Sheet1", so only the
                // result sheets are saved.
                workbook.Worksheets["Sheet1"].Delete();

                workbook.SaveAs(sfd.FileName, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                workbook.Close(Type.Missing, Type.Missing, Type.Missing);
                excelapp.Quit();

                var yesNoWindow = new YesNoWindow("Save Excel", "Excel saving is complete.", MessageBoxButton.OK);
                yesNoWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                excelapp?.Quit();

                var yesNoWindow = new YesNoWindow("Save Excel Error", ex.Message, MessageBoxButton.OK);
                yesNoWindow.ShowDialog();

            }




        }

        /// <summary>
        /// Row 1 holds the headers and results start in row 2, one row per entry. Values are
        /// assigned to the cells directly rather than as strings as in the CSV path.
        /// </summary>
        private void WriteWSLineResult(Microsoft.Office.Interop.Excel.Worksheet ws, IGrouping<string, Geometry2DViewModel> items)
        {
            ws.Cells[1, 1] = "Distance";
            ws.Cells[1, 2] = "Ra";
            ws.Cells[1, 3] = "Rp";
            ws.Cells[1, 4] = "Rv";
            ws.Cells[1, 5] = "Rq";
            ws.Cells[1, 6] = "Rz";

            int _rowIdx = 2;

            foreach (var item in items)
            {

                ws.Cells[_rowIdx, 1] = (item.GeometryResult as GeometryLineResultModel).Distance;
                ws.Cells[_rowIdx, 2] = item.GeometryResult.Roughness.Ra;
                ws.Cells[_rowIdx, 3] = item.GeometryResult.Roughness.Rp;
                ws.Cells[_rowIdx, 4] = item.GeometryResult.Roughness.Rv;
                ws.Cells[_rowIdx, 5] = item.GeometryResult.Roughness.Rq;
                ws.Cells[_rowIdx, 6] = item.GeometryResult.Roughness.Rz;


                _rowIdx++;
            }

        }

        /// <summary>
        /// Same row layout as the other sheet writers, with the four rectangle measures before the
        /// five roughness columns.
        /// </summary>
        private void WriteWSRectangleResult(Microsoft.Office.Interop.Excel.Worksheet ws, IGrouping<string, Geometry2DViewModel> items)
        {
            ws.Cells[1, 1] = "Area";
            ws.Cells[1, 2] = "Round";
            ws.Cells[1, 3] = "Height";
            ws.Cells[1, 4] = "Width";
            ws.Cells[1, 5] = "Ra";
            ws.Cells[1, 6] = "Rp";
            ws.Cells[1, 7] = "Rv";
            ws.Cells[1, 8] = "Rq";
            ws.Cells[1, 9] = "Rz";

            int _rowIdx = 2;

            foreach (var item in items)
            {

                ws.Cells[_rowIdx, 1] = (item.GeometryResult as GeometryRectangleResultModel).Area;
                ws.Cells[_rowIdx, 2] = (item.GeometryResult as GeometryRectangleResultModel).Round;
                ws.Cells[_rowIdx, 3] = (item.GeometryResult as GeometryRectangleResultModel).Height;
                ws.Cells[_rowIdx, 4] = (item.GeometryResult as GeometryRectangleResultModel).Width;
                ws.Cells[_rowIdx, 5] = item.GeometryResult.Roughness.Ra;
                ws.Cells[_rowIdx, 6] = item.GeometryResult.Roughness.Rp;
                ws.Cells[_rowIdx, 7] = item.GeometryResult.Roughness.Rv;
                ws.Cells[_rowIdx, 8] = item.GeometryResult.Roughness.Rq;
                ws.Cells[_rowIdx, 9] = item.GeometryResult.Roughness.Rz;

                _rowIdx++;
            }

        }

        /// <summary>
        /// Ellipse measures take columns 1 to 3 and roughness takes columns 4 to 8.
        /// </summary>
        private void WriteWSEllipseResult(Microsoft.Office.Interop.Excel.Worksheet ws, IGrouping<string, Geometry2DViewModel> items)
        {
            ws.Cells[1, 1] = "Area";
            ws.Cells[1, 2] = "Radius";
            ws.Cells[1, 3] = "Circumference";

            ws.Cells[1, 4] = "Ra";
            ws.Cells[1, 5] = "Rp";
            ws.Cells[1, 6] = "Rv";
            ws.Cells[1, 7] = "Rq";
            ws.Cells[1, 8] = "Rz";

            int _rowIdx = 2;

            foreach (var item in items)
            {

                ws.Cells[_rowIdx, 1] = (item.GeometryResult as GeometryEllipseResultModel).Area;
                ws.Cells[_rowIdx, 2] = (item.GeometryResult as GeometryEllipseResultModel).Radius;
                ws.Cells[_rowIdx, 3] = (item.GeometryResult as GeometryEllipseResultModel).Circumference;

                ws.Cells[_rowIdx, 4] = item.GeometryResult.Roughness.Ra;
                ws.Cells[_rowIdx, 5] = item.GeometryResult.Roughness.Rp;
                ws.Cells[_rowIdx, 6] = item.GeometryResult.Roughness.Rv;
                ws.Cells[_rowIdx, 7] = item.GeometryResult.Roughness.Rq;
                ws.Cells[_rowIdx, 8] = item.GeometryResult.Roughness.Rz;

                _rowIdx++;
            }
        }

        /// <summary>
        /// Unlike the CSV row, the three lengths come right after Area here, before the roughness
        /// values.
        /// </summary>
        private void WriteWSTriangleResult(Microsoft.Office.Interop.Excel.Worksheet ws, IGrouping<string, Geometry2DViewModel> items)
        {

            ws.Cells[1, 1] = "Area";
            ws.Cells[1, 2] = "Length1";
            ws.Cells[1, 3] = "Length2";
            ws.Cells[1, 4] = "Length3";

            ws.Cells[1, 5] = "Ra";
            ws.Cells[1, 6] = "Rp";
            ws.Cells[1, 7] = "Rv";
            ws.Cells[1, 8] = "Rq";
            ws.Cells[1, 9] = "Rz";

            int _rowIdx = 2;

            foreach (var item in items)
            {

                ws.Cells[_rowIdx, 1] = (item.GeometryResult as GeometryTriangleResultModel).Area;
                ws.Cells[_rowIdx, 2] = (item.GeometryResult as GeometryTriangleResultModel).Length[0];
                ws.Cells[_rowIdx, 3] = (item.GeometryResult as GeometryTriangleResultModel).Length[1];
                ws.Cells[_rowIdx, 4] = (item.GeometryResult as GeometryTriangleResultModel).Length[2];

                ws.Cells[_rowIdx, 5] = item.GeometryResult.Roughness.Ra;
                ws.Cells[_rowIdx, 6] = item.GeometryResult.Roughness.Rp;
                ws.Cells[_rowIdx, 7] = item.GeometryResult.Roughness.Rv;
                ws.Cells[_rowIdx, 8] = item.GeometryResult.Roughness.Rq;
                ws.Cells[_rowIdx, 9] = item.GeometryResult.Roughness.Rz;


                _rowIdx++;
            }

        }


    }
}

namespace beldeVan.ContentControls._2DGeometry.Selectors
{
    /// <summary>
    /// Picks a result template by the runtime type of the entry's Shape. The four template
    /// properties are set from outside; if one is never set, its shape type gets null.
    /// </summary>
    public class GeometryResultTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TriangleTempalte { get; set; }
        public DataTemplate EllipseTemplate { get; set; }
        public DataTemplate RectangleTemplate { get; set; }

        public DataTemplate LineTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {

            if (item is Geometry2DViewModel)
            {

                if ((item as Geometry2DViewModel).Shape is TriangleShape)
                {

                    return TriangleTempalte;
                }
                else if ((item as Geometry2DViewModel).Shape is EllipseShape)
                {

                    return EllipseTemplate;
                }
                else if ((item as Geometry2DViewModel).Shape is RectangleShape)
                {

                    return RectangleTemplate;
                }
                else if ((item as Geometry2DViewModel).Shape is LineShape)
                {

                    return LineTemplate;
                }

            }


            // Reached for items that are not Geometry2DViewModel and for shapes of any other type.
            // The base DataTemplateSelector returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
