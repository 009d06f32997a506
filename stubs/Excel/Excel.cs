// Stand-in for Microsoft.Office.Interop.Excel (Excel, a host program, not served): a plain in-memory
// workbook with the members beldeVan calls; SaveAs writes no file.
namespace Microsoft.Office.Interop.Excel
{
    using System.Collections.Generic;
    using System.Linq;

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public bool DisplayAlerts { get; set; }

        public bool Interactive { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// Quit does nothing here, unlike Excel, where it closes the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add()
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();

        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        public Sheets()
        {
            _sheets.Add(new Worksheet(this) { Name = "Sheet1" });
        }

        public Worksheet this[object index] => index is string name ? _sheets.First(x => x.Name == name) : _sheets[(int)index - 1];

        public Worksheet Add(object before, object after)
        {
            var sheet = new Worksheet(this) { Name = "Sheet" + (_sheets.Count + 1) };
            // Without an after sheet the new sheet goes first, where Excel puts it before the
            // active sheet.
            _sheets.Insert(after is Worksheet previous ? _sheets.IndexOf(previous) + 1 : 0, sheet);
            return sheet;
        }

        internal void Remove(Worksheet sheet)
        {
            _sheets.Remove(sheet);
        }
    }

    public class Worksheet
    {
        private readonly Sheets _owner;

        internal Worksheet(Sheets owner)
        {
            _owner = owner;
        }

        public string Name { get; set; }

        public Range Cells { get; } = new Range();

        public void Delete()
        {
            _owner.Remove(this);
        }
    }

    public class Range
    {
        private readonly Dictionary<(object, object), object> _values = new Dictionary<(object, object), object>();

        /// <summary>
        /// Reading gives the stored value, or null if never set, not a cell Range as in Excel.
        /// </summary>
        public object this[object row, object column]
        {
            get => _values.TryGetValue((row, column), out var value) ? value : null;
            set => _values[(row, column)] = value;
        }
    }
}
