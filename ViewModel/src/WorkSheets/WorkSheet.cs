/*
 * WorkSheetCollection keeps worksheet names unique and announces the selected sheet. A WorkSheet
 * ties one surface to filters, profiles, a peak count and 2D geometry. A .ws file is saved as the
 * original surface bytes, then the ASCII marker "Split", then the sheet's XML. Any other extension
 * exports only the current surface bytes. Recipe files (.rep) hold just the XML of filters and
 * profiles, and loading one clears both before reading. When the surface changes, the new surface
 * is pushed to profiles, peak count and geometry.
 */
using Next.Net;
using Next.Net.WPF.Controls.DrawingControls;
using Next.Net.WPF.Controls.DrawingControls.Shapes;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Ellipses;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Lines;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Polygons;
using Next.Net.WPF.Controls.DrawingControls.Shapes.Rectangles;
using Next.Net.WPF.Controls.Shapes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Xml;
using System.Collections.ObjectModel;
using ViewModel.Filters;
using ViewModel.Profiles;
using ViewModel.Profiles.Methods;
using ViewModel.Profiles.Series;
using ViewModel.Commons;
using ViewModel.Geometry2D;
using ViewModel.PeakCounts;
using ViewModel.Report;

using System.Collections;
using ViewModel.Command;
using Microsoft.Win32;

namespace ViewModel.WorkSheets
{
    /// <summary>
    /// An observable list of worksheets that renames sheets on add or rename so no two share a
    /// name, and hooks their PropertyChanged while they are members.
    /// </summary>
    public class WorkSheetCollection : ObservableCollection<WorkSheet>
    {
        private WorkSheet _selectedWorkSheet;
        public event WorkSheetChangedEventHandler SelectedWorkSheetChanged;

        public WorkSheetCollection() : base()
        {
            CollectionChanged += WorkSheetCollection_CollectionChanged;
        }

        /// <summary>
        /// Items are removed one at a time so each removal raises a Remove event that unhooks
        /// WorkSheet_PropertyChanged. The handler ignores the Reset action that a bulk clear would
        /// raise.
        /// </summary>
        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveAt(0);
        }

        #region Properties
        public WorkSheet SelectedWorkSheet
        {
            get { return _selectedWorkSheet; }
            // The property-changed notification and SelectedWorkSheetChanged are raised on every
            // assignment, even when the same sheet is assigned again.
            set
            {
                _selectedWorkSheet = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SelectedWorkSheet"));

                SelectedWorkSheetChanged?.Invoke(this, _selectedWorkSheet);
            }
        }
        #endregion

        #region EventHandler
        private void WorkSheetCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var i in e.NewItems)
                    {
                        WorkSheet newWorkSheet = i as WorkSheet;
                        // The new sheet's name is checked against the names of all other sheets,
                        // and NamingRule.NewName may change it to avoid a clash.
                        newWorkSheet.Name = NamingRule.NewName(this.Where(x => x.Equals(newWorkSheet) == false).Select(x => x.Name), newWorkSheet.Name);
                        newWorkSheet.PropertyChanged += WorkSheet_PropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var i in e.OldItems)
                    {
                        (i as WorkSheet).PropertyChanged -= WorkSheet_PropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After any rename, the naming rule is applied again so a clashing name typed by the user
        /// is replaced.
        /// </summary>
        private void WorkSheet_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            WorkSheet current = (sender as WorkSheet);
            if (e.PropertyName.Equals("Name"))
            {
                current.Name = NamingRule.NewName(this.Where(x => x.Equals(current) == false).Select(x => x.Name), current.Name);
            }
        }
        #endregion
    }

    public class WorkSheet : SurfaceTask, IXmlReadWrite, IContextMenu, IRecipe
    {
        /// <summary>
        /// Only this extension (compared case-insensitively) selects the combined surface-plus-XML
        /// format.
        /// </summary>
        static public readonly String K_EXTENSION = ".ws";

        #region Fields
        private String _filePath = String.Empty;
        private FilterCollection _filters = new FilterCollection();
        private ProfileCollection _profiles = new ProfileCollection();
        private PeakCount _peakCount = new PeakCount();
        private Geometry2DCollection _geometry2D = new Geometry2DCollection();

        /// <summary>
        /// This is the surface as loaded. Filtered results live in the inherited Surface property.
        /// </summary>
        private Surface _originalSurface = null;
        #endregion

        #region static method
        public static WorkSheet Create(string name, Surface surface)
        {
            var created = new WorkSheet(surface);
            created.Name = name;

            return created;
        }

        /// <summary>
        /// Reads a .ws file: surface bytes, then "Split", then worksheet XML. When forced is false,
        /// any other extension throws. When forced is true, other extensions are read, but FilePath
        /// is left empty. The file must contain the marker so that split[1] exists.
        /// </summary>
        public static WorkSheet Load(string filePath, bool forced = false)
        {
            try
            {
                // 파일 유무, 포멧확인
                if (forced == false && (Path.GetExtension(filePath).ToLower().Equals(K_EXTENSION) == false))
                {
                    throw new Exception("No worksheet file format");
                }

                Surface surface = null;
                XmlDocument document = null;

                // 서페이스 읽어오기
                using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] fileBytes = File.ReadAllBytes(filePath);
                    // ASCII decoding maps each byte to one character, so the length of the first
                    // piece in characters is the surface's length in bytes.
                    var split = Encoding.ASCII.GetString(fileBytes).Split(new string[] { "Split" }, StringSplitOptions.RemoveEmptyEntries);
                    var surfaceSize = split[0].Length;

                    var surfaceArr = new byte[surfaceSize];
                    System.Buffer.BlockCopy(fileBytes, 0, surfaceArr, 0, surfaceSize);

                    surface = Surface.FromStream(surfaceArr);

                    document = new XmlDocument();
                    document.LoadXml(split[1]);
                }

                // The sheet's name comes from the file name without its extension. A collection
                // that the sheet is added to may still rename it.
                var newWorkSheet = new WorkSheet(surface)
                {
                    // 워크시트 파일에 대한 경로 설정
                    FilePath = Path.GetExtension(filePath).ToLower().Equals(K_EXTENSION) ? filePath : String.Empty,
                    Name = Path.GetFileNameWithoutExtension(filePath)
                };

                var workSheetNode = document.DocumentElement;
                newWorkSheet.ReadXml(workSheetNode);

                return newWorkSheet;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// For .ws files, the code saves OriginalSurface together with the filter and profile XML,
        /// so filters can be reapplied on load. For any other extension, it writes only the current
        /// Surface bytes. FileMode.Create overwrites an existing file.
        /// </summary>
        public static void Save(WorkSheet worksheet, String filePath)
        {
            var stream = Path.GetExtension(filePath).ToLower().Equals(K_EXTENSION)
                ? Surface.ToStream(worksheet.OriginalSurface, true).Concat(Encoding.ASCII.GetBytes("Split" + worksheet.ToXmlDocument().OuterXml)).ToArray()
                : Surface.ToStream(worksheet.Surface, true);

            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(stream, 0, stream.Length);
            }
        }

        /// <summary>
        /// Behaves exactly like Save.
        /// </summary>
        public static void SaveAs(WorkSheet worksheet, string filePath)
        {
            var stream = Path.GetExtension(filePath).ToLower().Equals(K_EXTENSION)
                ? Surface.ToStream(worksheet.OriginalSurface, true).Concat(Encoding.ASCII.GetBytes("Split" + worksheet.ToXmlDocument().OuterXml)).ToArray()
                : Surface.ToStream(worksheet.Surface, true);

            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(stream, 0, stream.Length);
            }
        }
        #endregion

        #region Properties
        public String FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// Setting the original surface also replaces the working Surface with it.
        /// </summary>
        public Surface OriginalSurface
        {
            get { return _originalSurface; }
            private set
            {
                _originalSurface = value;

                Surface = _originalSurface;
                OnPropertyChanged("OriginalSurface");
            }
        }

        public FilterCollection Filters
        {
            get { return _filters; }
            private set
            {
                _filters = value;
                OnPropertyChanged("Filters");
            }
        }

        public ProfileCollection Profiles
        {
            get { return _profiles; }
            set
            {
                _profiles = value;
                OnPropertyChanged("Profiles");
            }
        }

        public Geometry2DCollection Geometry2D
        {
            get { return _geometry2D; }
            set
            {
                _geometry2D = value;
                OnPropertyChanged("Geometry2D");
            }
        }

        public PeakCount PeakCount
        {
            get { return _peakCount; }
            private set
            {
                _peakCount = value;
                OnPropertyChanged("PeakCount");
            }
        }

        public ICommand SaveRecipeCommand { get; private set; }
        public ICommand LoadRecipeCommand { get; private set; }
        public ICommand SaveZMapToCSVCommand { get; private set; }

        public IList<ContextMenuStructure> MenuList => _menuList;
        #endregion

        #region Methods


        /// <summary>
        /// Filters get their owner before anything else. A null surface throws
        /// ArgumentNullException. The commands can always execute, and the context menu is built
        /// after SaveZMapToCSVCommand exists because the menu entry refers to it.
        /// </summary>
        private WorkSheet(Surface surface)
        {
            _filters.Owner = this;

            if (surface == null)
            {
                throw new ArgumentNullException("surface");
            }

            // 원본 서페이스 업데이트
            OriginalSurface = surface;

            SaveRecipeCommand = new Command.Command(o => ExecuteSaveRecipe(o as WorkSheet), o => { return true; });
            LoadRecipeCommand = new Command.Command(o => ExecuteLoadRecipe(o as WorkSheet), o => { return true; });

            SaveZMapToCSVCommand = new Command.Command(o => ExecuteSaveZMapToCSVCommand(o as WorkSheet), o => { return true; });

            InitContextMenu();
        }

        /// <summary>
        /// Writes a "Maks" section with the mask bytes, then a "Zmap" section with Z values in the
        /// invariant culture. Both wrap to a new row after Width values. Every value is followed by
        /// a comma, so with width 3, six values become two rows ending in a trailing comma.
        /// </summary>
        private void ExecuteSaveZMapToCSVCommand(WorkSheet workSheet)
        {
            var saveDialog = new SaveFileDialog();
            saveDialog.Filter = "CSV Files(*.csv)|*.csv";

            if (saveDialog.ShowDialog() == true)
            {
                using (StreamWriter writer = new StreamWriter(saveDialog.FileName))
                {
                    int count = 0;

                    writer.WriteLine($"Maks");
                    foreach (byte mask in this.Surface.Mask)
                    {
                        if (count > Surface.Width - 1)
                        {
                            count = 0;
                            writer.WriteLine("");
                        }

                        writer.Write((int)mask);
                        writer.Write(",");

                        count++;
                    }

                    count = 0;
                    writer.WriteLine("");

                    writer.WriteLine($"Zmap");

                    foreach (float zmap in Surface.ZMap)
                    {
                        if (count > Surface.Width - 1)
                        {
                            count = 0;
                            writer.WriteLine("");
                        }

                        writer.Write(zmap.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        writer.Write(",");

                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the single CSV export entry that MenuList exposes.
        /// </summary>
        private void InitContextMenu()
        {
            ContextMenuStructure save = new ContextMenuStructure()
            {
                Header = "Save Zamp (*.csv)",
                Command = SaveZMapToCSVCommand
            };

            _menuList.Add(save);
        }

        /// <summary>
        /// Loads a recipe. If reading or parsing fails, a message box is shown and the sheet is
        /// left untouched. Only after the XML parses are filters and profiles cleared, with
        /// profiles removed one at a time, and then the new ones are read.
        /// </summary>
        private void ExecuteLoadRecipe(WorkSheet workSheet)
        {
            var openDialog = new OpenFileDialog();
            openDialog.Filter = "Recipe(*rep)|*.rep";

            if (openDialog.ShowDialog() == true)
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    string xmlFile;
                    using (StreamReader streamReader = new StreamReader(openDialog.FileName, Encoding.UTF8))
                    {
                        xmlFile = streamReader.ReadToEnd();
                    }
                    xmlDoc.LoadXml(xmlFile);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Fail read file : " + ex.Message);
                    return;
                }

                this.Filters.Clear();

                while (this.Profiles.Count > 0)
                    this.Profiles.RemoveAt(0);

                ReadXml(xmlDoc.DocumentElement);
            }
        }

        /// <summary>
        /// Saves the same WorkSheet XML that a .ws file carries after its surface bytes.
        /// </summary>
        private void ExecuteSaveRecipe(WorkSheet workSheet)
        {
            var saveDialog = new SaveFileDialog();
            saveDialog.Filter = "Recipe(*rep)|*.rep";

            if (saveDialog.ShowDialog() == true)
            {
                string fileName = saveDialog.FileName;

                XmlDocument document = this.ToXmlDocument();

                document.Save(fileName);
            }
        }

        /// <summary>
        /// After base handling, the new surface is handed to profiles, peak count and 2D geometry
        /// so they work on the same surface as the sheet.
        /// </summary>
        protected override void OnSurfaceUpdated(object sender, SurfaceChangedEventArgs e)
        {
            base.OnSurfaceUpdated(sender, e);

            this.Profiles.Surface = e.NewSurface;
            this.PeakCount.Surface = e.NewSurface;
            this.Geometry2D.Surface = e.NewSurface;
        }

        public XmlDocument ToXmlDocument()
        {
            XmlDocument document = new XmlDocument();

            var parentNode = WriteXml(document);

            document.AppendChild(parentNode);

            return document;
        }

        /// <summary>
        /// Builds a WorkSheet element containing the Filters node followed by the Profiles node.
        /// Peak count and 2D geometry are not written.
        /// </summary>
        public XmlNode WriteXml(XmlDocument document)
        {
            XmlNode root = document.CreateNode(XmlNodeType.Element, "WorkSheet", "");

            var filtersNode = _filters.WriteXml(document);
            root.AppendChild(filtersNode);

            var profilesNode = _profiles.WriteXml(document);
            root.AppendChild(profilesNode);

            return root;
        }

        /// <summary>
        /// Ignores any node not named WorkSheet, and skips unknown children. It does not clear the
        /// collections itself. ExecuteLoadRecipe clears them before calling this method.
        /// </summary>
        public void ReadXml(XmlNode node)
        {
            if (node.Name == "WorkSheet")
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "Filters": this.Filters.ReadXml(childNode); break;
                        case "Profiles": this.Profiles.ReadXml(childNode); break;

                        default: break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// This is the backing list for MenuList, filled once by InitContextMenu.
        /// </summary>
        public List<ContextMenuStructure> _menuList = new List<ContextMenuStructure>();
    }

    public class WorkSheetViewModel
    {
        public WorkSheetViewModel()
        {

        }
    }
}
