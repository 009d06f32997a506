/*
 * Keeps open worksheets in one static collection, backing each with temporary files so unsaved
 * work can be restored after a restart. Each ExtendedWorkSheet pairs a WorkSheet with a .surf copy
 * of its original surface and a .tmp XML file of its state, and counts as changed when the SHA-256
 * hash of its current XML differs from its origin hash. ExtendedWorkSheetCollection mirrors adds
 * and removes into WorkSheets and deletes the temp files of removed sheets, while a static
 * five-second timer rewrites the temp files of changed sheets. Commands, window closing and Win32
 * file-path messages act on that shared collection.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using ViewModel.Command;
using ViewModel.WorkSheets;

namespace beldeVan.Commons
{
    /// <summary>
    /// Every instance shares the static worksheet collections and the single auto-save timer, so a
    /// second manager does not get worksheets of its own.
    /// </summary>
    internal class WorkSheetManager : DependencyObject
    {

        #region Members

        /// <summary>
        /// The files extension name
        /// </summary>
        public static readonly string K_SURFACE_EXTENSION = ".surf";
        /// <summary>
        /// Filter used by both file dialogs, in the description|pattern form they expect.
        /// </summary>
        public static readonly string K_FILTER_EXTENSIONS = "Surface Files(*.surf)|*.surf";

        /// <summary>
        /// For opening surface file. 
        /// </summary>
        private static readonly OpenFileDialog _ofd = new OpenFileDialog()
        {
            Filter = K_FILTER_EXTENSIONS,
            Multiselect = true
        };

        /// <summary>
        /// For saveas surface file. 
        /// </summary>
        private static readonly SaveFileDialog _sfd = new SaveFileDialog()
        {
            Filter = K_FILTER_EXTENSIONS
        };

        /// <summary>
        /// Worksheets manager.
        /// </summary>
        private static WorkSheetCollection _workSheets = new WorkSheetCollection();

        /// <summary>
        /// Wraps _workSheets, so sheets added or removed here show up in WorkSheets. Static
        /// initializers run in textual order, so _workSheets must stay declared above this line;
        /// otherwise the wrapper would receive null and build a separate collection.
        /// </summary>
        internal static ExtendedWorkSheetCollection ExtendedWorkSheets { get; private set; } = new ExtendedWorkSheetCollection(_workSheets);

        #endregion

        #region Properties

        /// <summary>
        /// Gets
        /// </summary>
        public WorkSheetCollection WorkSheets { get { return _workSheets; } }

        /// <summary>
        /// Gets or sets
        /// </summary>
        public beldeVan.CommonControls.UcWorkSheets UcWorksheetsView { get; set; } = null;

        private MainWindow _window = null;
        private Next.Net.Win32Messages.Win32MessageClient _win32MessageClient = null;

        /// <summary>
        /// Gets or sets
        /// </summary>
        public MainWindow Window
        {
            get { return _window; }
            // Swapping windows stops the old message client and unhooks Closing before hooking the
            // new window; setting null only detaches. A window must be set before the open command
            // or a message first needs UcWorksheetsView, because that lookup starts at
            // Window.Content.
            set
            {
                // Released dependency object
                if (_window != null)
                {
                    _window.Closing -= _window_Closing;
                    _win32MessageClient.Stop();
                    _win32MessageClient.MessageReceived -= _win32MessageClient_MessageReceived;
                }

                _window = value;

                // Attach dependency object
                if (_window != null)
                {
                    _window.Closing += _window_Closing;


                    _win32MessageClient = new Next.Net.Win32Messages.Win32MessageClient(_window);
                    _win32MessageClient.MessageReceived += _win32MessageClient_MessageReceived;

                    // Start is called on each activation of the window rather than when the client
                    // is created.
                    _window.Activated += (o, e) =>
                    {
                        _win32MessageClient.Start();
                    };

                    _window.Deactivated += (o, e) =>
                    {

                    };
                }
            }
        }

        /// <summary>
        /// Gets
        /// </summary>
        public ICommand OpenWorkSheetWithDialogCommand { get; private set; }

        /// <summary>
        /// gets
        /// </summary>
        public ICommand SaveWorkSheetWithDialogCommand { get; private set; }

        /// <summary>
        /// Gets
        /// </summary>
        public ICommand SaveAsWorkSheetWithDialogCommand { get; private set; }

        /// <summary>
        /// Gets
        /// </summary>
        public ICommand RemoveWorkSheetsCommand { get; private set; }

        /// <summary>
        /// Gets
        /// </summary>
        public ICommand RemoveAllWorkSheetsCommand { get; private set; }

        #endregion


        /// <summary>
        /// Offers to restore worksheets whose temp files remain in the temp folder, such as those
        /// the closing handler saved for changed sheets. Yes loads them; No, or closing the dialog,
        /// deletes the folder's contents.
        /// </summary>
        public void LoadTemporaries()
        {
            List<string> loadFilePaths = new List<string>();

            foreach (string filePath in Directory.GetFiles(StorageHandler.K_PATH_TEMP_STORAGE))
            {
                // tmp 파일만 대상으로 
                if (!Path.GetExtension(filePath).Equals(".tmp"))
                {
                    continue;
                }

                // Only .tmp files with a matching .surf beside them count. Create names both from
                // the same stem, so x.tmp pairs with x.surf, which Load later opens.
                if (!File.Exists(Path.ChangeExtension(filePath, K_SURFACE_EXTENSION)))
                {
                    continue;
                }

                loadFilePaths.Add(filePath);
            }

            if (loadFilePaths.Count <= 0)
            {
                return;
            }

            // if no resturns false
            if (!new CommonControls.YesNoWindow("Un-saved file detected",
                $"{loadFilePaths.Count} worksheets not saved.\n" +
                $"Yes : load\nNo : discard\n", MessageBoxButton.YesNo)
                .ShowDialog() ?? false)
            {
                // Clean up
                foreach (string filePath in Directory.GetFiles(StorageHandler.K_PATH_TEMP_STORAGE))
                {
                    // Discarding deletes every file in the temp folder, not just the counted
                    // pairs.
                    File.Delete(filePath);
                }
                return;
            }

            foreach (string path in loadFilePaths)
            {
                // Load throws if either file is unreadable or an expected attribute is missing;
                // sheets loaded before the failure stay in the collection.
                ExtendedWorkSheets.Add(ExtendedWorkSheet.Load(path));
            }
        }


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkSheetManager()
        {
            _InitCommands();

            // First use of FileAutoSaveHandler starts its static five-second timer, which from
            // then on auto-saves this shared collection.
            FileAutoSaveHandler.Collection = ExtendedWorkSheets;
        }

        #endregion

        #region Initializer
        /// <summary>
        /// Initialize commands
        /// </summary>
        private void _InitCommands()
        {
            this.OpenWorkSheetWithDialogCommand = new Command(
                o => { _OpenWithOpenFileDialog(); },
                o => { return true; });

            // Save and Save As are enabled only when the parameter is a WorkSheet; the remove
            // commands need a non-empty IList.
            this.SaveWorkSheetWithDialogCommand = new Command(
                o => _SaveWithSaveFileDialog(o as WorkSheet),
                o => o is WorkSheet);

            this.SaveAsWorkSheetWithDialogCommand = new Command(
                o => _SaveAsWithSaveFileDialog(o as WorkSheet),
                o => o is WorkSheet);

            this.RemoveWorkSheetsCommand = new Command(
                o => _RemoveWorkSheets(o as IList),
                o => o is IList && (o as IList).Count != 0);

            // Has the same action and condition as RemoveWorkSheetsCommand, so it removes whatever
            // list is passed as its parameter.
            this.RemoveAllWorkSheetsCommand = new Command(
                o => _RemoveWorkSheets(o as IList),
                o => o is IList && (o as IList).Count != 0);
        }
        #endregion

        #region surface file commands

        /// <summary>
        /// Opens with open file dialog.
        /// </summary>
        private void _OpenWithOpenFileDialog()
        {
            // The view is found once by walking the main window's layout: child 1 of the root
            // Grid, then child 4 of that Grid, then the ContentControl's content. Reordering those
            // elements makes a cast yield null, and the code below then throws.
            if (UcWorksheetsView == null)
            {
                // 코드가 어찌 되어있는지 찾는게 예쁘지 않음. 일단 이렇게...
                UcWorksheetsView = ((((this.Window.Content as Grid).Children[1] as Grid).Children[4] as ContentControl).Content as beldeVan.CommonControls.UcWorkSheets);
            }

            if (_ofd.ShowDialog() == true)
            {
                try
                {
                    // If any file fails to load, Loads has added none of them and the exception
                    // propagates to the command's caller.
                    Loads(_ofd.FileNames);

                    // Selects the last sheet, which is the last file loaded; this relies on
                    // ItemsSource being the WorkSheetCollection that ExtendedWorkSheets mirrors
                    // into.
                    UcWorksheetsView.ListWorkSheet.SelectedIndex = (UcWorksheetsView.ListWorkSheet.ItemsSource as WorkSheetCollection).Count - 1;

                    // FilePath 는 빠질수 없음
                    if (_ofd.FileName != null)
                    {
                        var workSheets = UcWorksheetsView.ListWorkSheet.ItemsSource as WorkSheetCollection;
                        for (int i = 0; i < _ofd.FileNames.Length; i++)
                        {
                            // The new sheets are the last FileNames.Length entries, in dialog
                            // order. With 3 sheets already open and 2 files chosen, Count is 5,
                            // and indices 3 and 4 get FileNames[0] and FileNames[1].
                            workSheets[workSheets.Count - _ofd.FileNames.Length + i].FilePath = _ofd.FileNames[i];
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Save surface file with save file dialog.
        /// </summary>
        /// <param name="worksheet"></param>
        private void _SaveWithSaveFileDialog(WorkSheet worksheet)
        {
            // Finds the wrapper by WorkSheet.Equals; a sheet that was not added through
            // ExtendedWorkSheets throws here.
            ExtendedWorkSheet exSheet = ExtendedWorkSheets.Where(x => x.WorkSheet.Equals(worksheet)).FirstOrDefault();
            if (exSheet == null)
            {
                throw new Exception("Null ex");
            }

            // A sheet without an existing file on disk, including one whose FilePath is null,
            // first gets a path from the dialog in the storage folder; cancelling stops the save.
            if (!File.Exists(exSheet.WorkSheet.FilePath))
            {
                _sfd.InitialDirectory = StorageHandler.K_PATH_STORAGE;
                if (_sfd.ShowDialog() == true)
                {
                    exSheet.WorkSheet.FilePath = _sfd.FileName;
                }
                else
                {
                    return;
                }
            }

            // Writing happens only when the current XML hash differs from the origin hash and the
            // user confirms. An unchanged sheet writes nothing, even after a new path is chosen
            // above.
            if (exSheet.IsFileChanged)
            {
                // Yes in dialog return save
                var yesno = new CommonControls.YesNoWindow("Surfave fiie save",
                    "Original data may be deleted. Would you like to save ? \n" +
                    "Yes : saves\nNo : no saves\n", MessageBoxButton.YesNo);
                yesno.ShowDialog();

                if (yesno.DialogResult == true)
                {
                    WorkSheet.Save(exSheet.WorkSheet, exSheet.WorkSheet.FilePath);
                    // Resetting the origin hash makes IsFileChanged false, so the auto-save timer
                    // stops rewriting this sheet's temp file until it changes again.
                    exSheet.OriginHash = exSheet.CurrentHash;

                    // Rewrites the .tmp so its stored OriginHash matches the file just saved.
                    exSheet.Save();
                }
            }


        }

        /// <summary>
        /// Save surface file with save file dialog.
        /// </summary>
        /// <param name="workSheet"></param>
        private void _SaveAsWithSaveFileDialog(WorkSheet workSheet)
        {
            ExtendedWorkSheet exSheet = ExtendedWorkSheets.Where(x => x.WorkSheet.Equals(workSheet)).FirstOrDefault();
            if (exSheet == null)
            {
                throw new Exception("Null ex");
            }

            // Starts in the folder of the current path; unlike Save, the file is written whether
            // or not the sheet changed.
            _sfd.InitialDirectory = Path.GetDirectoryName(exSheet.WorkSheet.FilePath);
            if (_sfd.ShowDialog() == true)
            {
                exSheet.WorkSheet.FilePath = _sfd.FileName;
            }
            else
            {
                return;
            }

            WorkSheet.SaveAs(exSheet.WorkSheet, exSheet.WorkSheet.FilePath);
            exSheet.OriginHash = exSheet.CurrentHash;

            exSheet.Save();
        }
        /// <summary>
        /// Remove surface files.
        /// </summary>
        /// <param name="worksheets"></param>
        private void _RemoveWorkSheets(IList worksheets)
        {
            if (worksheets == null)
            {
                return;
            }

            // Matches are collected first, so the passed list is fully enumerated before anything
            // is removed. Items with no matching wrapper are skipped and are not counted in the
            // prompt.
            List<ExtendedWorkSheet> items = new List<ExtendedWorkSheet>();

            foreach (var item in worksheets)
            {
                ExtendedWorkSheet exSheet = ExtendedWorkSheets.Where(x => x.WorkSheet.Equals(item)).FirstOrDefault();

                if (exSheet != null)
                {
                    items.Add(exSheet);
                }
            }

            CommonControls.YesNoWindow yn = new CommonControls.YesNoWindow("Are you sure?",
                $"{items.Count()} data will be remove.", MessageBoxButton.YesNo);
            yn.ShowDialog();

            Stack<ExtendedWorkSheet> stack = null;

            if (yn.DialogResult == true)
            {
                // Popping reverses the collected order: for [A, B, C], C is removed first and A
                // last. Each Remove raises CollectionChanged, which drops the sheet from
                // WorkSheets and deletes its temp files.
                stack = new Stack<ExtendedWorkSheet>(items);
                while (stack.Count > 0)
                {
                    var restWS = stack.Pop();
                    ExtendedWorkSheets.Remove(restWS);
                }
            }


        }

        #endregion

        #region Window commands



        /// <summary>
        /// Window closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _window_Closing(object sender, CancelEventArgs e)
        {
            // Changed sheets have their temp files written now, so LoadTemporaries can offer them
            // on the next start; unchanged sheets are disposed, which deletes theirs. This handler
            // does not cancel the close.
            foreach (var exSheet in ExtendedWorkSheets)
            {
                if (exSheet.IsFileChanged)
                {
                    exSheet.Save();
                }
                else
                {
                    exSheet.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads surface from surface open mini application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void _win32MessageClient_MessageReceived(object sender, string message)
        {
            // The message is treated as a file path. Only paths ending in .surf, in any letter
            // case, are loaded, and any failure is shown in a message box instead of propagating.
            try
            {
                // Only acceptable surface files
                if (!Path.GetExtension(message).ToLower().Equals((K_SURFACE_EXTENSION)))
                {
                    return;
                }

                if (UcWorksheetsView == null)
                {
                    // 코드가 어찌 되어있는지 찾는게 예쁘지 않음. 일단 이렇게...
                    UcWorksheetsView = ((((this.Window.Content as Grid).Children[1] as Grid).Children[4] as ContentControl).Content as beldeVan.CommonControls.UcWorkSheets);
                }

                Loads(new List<string>() { message });

                UcWorksheetsView.ListWorkSheet.SelectedIndex = (UcWorksheetsView.ListWorkSheet.ItemsSource as WorkSheetCollection).Count - 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fail read file : " + ex.Message);
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Loads surfaces.
        /// </summary>
        /// <param name="filePaths"></param>
        public void Loads(IEnumerable<string> filePaths)
        {
            // 로딩 표시
            DevExpress.Xpf.Core.SplashScreenManager.CreateWaitIndicator(new DevExpress.Mvvm.DXSplashScreenViewModel() { }, true).Show();

            // The wait indicator shown above is closed in finally, even when a file fails to load.
            try
            {
                var workSheets =
                    from filePath in filePaths
                    select ExtendedWorkSheet.Create(filePath) into exSheet
                    where exSheet != null
                    select exSheet;

                // ToList runs every ExtendedWorkSheet.Create call before the first Add, so one
                // failing file leaves the collection unchanged. Each Add then mirrors its sheet
                // into WorkSheets.
                foreach (var item in workSheets.ToList())
                {
                    ExtendedWorkSheets.Add(item);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // 로딩 표시
                DevExpress.Xpf.Core.SplashScreenManager.CloseAll();
            }
        }


        /// <summary>
        /// Loads external surface file.
        /// </summary>
        /// <param name="path"></param>
        public void LoadAruSurface(string path)
        {
            // Paths that do not end in .surf are ignored. Unlike Loads, there is no wait
            // indicator, and a missing file makes Create throw to the caller.
            if (!Path.GetExtension(path).ToLower().Equals(K_SURFACE_EXTENSION))
            {
                return;
            }

            ExtendedWorkSheets.Add(ExtendedWorkSheet.Create(path));
        }

        #endregion

        /// <summary>
        /// Wraps one WorkSheet with its temp files and hashes. The constructor is private, so
        /// instances come only from Create, for a file being opened, or from Load, for a restored
        /// .tmp.
        /// </summary>
        internal class ExtendedWorkSheet : IDisposable
        {
            #region Static

            /// <summary>
            /// Returns the raw bytes of the file, which ByteStreamToXmlDocument decodes as UTF-16.
            /// </summary>
            public static byte[] FileToStream(string filePath)
            {
                byte[] result = null;
                try
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(fileStream, Encoding.Unicode))
                        {
                            streamReader.ReadToEnd();

                            result = File.ReadAllBytes(filePath);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                return result;
            }

            /// <summary>
            /// Decodes with Encoding.Unicode (UTF-16 little-endian) to match Save; text written in
            /// another encoding will not read back as the same XML.
            /// </summary>
            public static XmlDocument ByteStreamToXmlDocument(byte[] stream)
            {
                XmlDocument document = null;
                try
                {
                    document = new XmlDocument();
                    document.LoadXml(Encoding.Unicode.GetString(stream));
                }
                catch (Exception)
                {
                    throw;
                }

                return document;
            }

            /// <summary>
            /// Hashes the node's OuterXml as UTF-8 with SHA-256 and Base64-encodes the 32 bytes
            /// into a 44-character string. Any difference in the serialized XML, even in attribute
            /// order, gives a different hash.
            /// </summary>
            public static string ToHashString(XmlNode node)
            {
                var byteXml = Encoding.UTF8.GetBytes(node.OuterXml);
                return Convert.ToBase64String(SHA256.HashData(byteXml));
            }

            #endregion

            #region TMP File

            /// <summary>
            /// Element and attribute names of the .tmp file; _CreateInfoNode writes them and Load
            /// reads them back, so both must agree.
            /// </summary>
            private static readonly string K_FILE_INFO_NODE_NAME = "info";
            private static readonly string K_RECIPE_NODE_NAME = "WorkSheet";
            private static readonly string K_ORIGIN_FILE_NAME = "OriginFileName";

            /// <summary>
            /// Rebuilds a sheet from a .tmp file and its paired .surf. The surface comes from the
            /// .surf, the name, origin path and origin hash from the info element, and the rest
            /// from root/WorkSheet via ReadXml. Reusing the same file names means later saves
            /// overwrite this pair.
            /// </summary>
            internal static ExtendedWorkSheet Load(string filePath)
            {
                var xml = ByteStreamToXmlDocument(FileToStream(filePath));

                var info = xml.SelectSingleNode("root/" + K_FILE_INFO_NODE_NAME);
                // GetNamedItem returns null for a missing attribute, so a .tmp lacking
                // OriginFileName, Name or OriginHash throws here.
                var originPath = info.Attributes.GetNamedItem(K_ORIGIN_FILE_NAME).Value;
                var worksheetName = info.Attributes.GetNamedItem("Name").Value;
                var originHash = info.Attributes.GetNamedItem("OriginHash").Value;

                // Expects WorkSheet.WriteXml to have produced an element named WorkSheet under
                // root.
                var recipe = xml.SelectSingleNode($"root/{K_RECIPE_NODE_NAME}");

                var tmpSurfaceFileName = Path.ChangeExtension(filePath, K_SURFACE_EXTENSION);
                if (!File.Exists(tmpSurfaceFileName))
                {
                    throw new Exception("Invalid surface");
                }

                var surface = Next.Net.Surface.Open(tmpSurfaceFileName);

                var worksheet = WorkSheet.Create(worksheetName, surface);
                worksheet.FilePath = originPath;

                var result = new ExtendedWorkSheet()
                {
                    WorkSheet = worksheet,
                    _fileName = Path.GetFileNameWithoutExtension(filePath),
                    _temporaryFileName = filePath,

                    _temporarySurfaceFileName = Path.ChangeExtension(filePath, K_SURFACE_EXTENSION),

                    OriginHash = originHash,
                    LastHash = originHash
                };

                // After ReadXml, IsFileChanged compares the restored state with the origin hash
                // saved in the .tmp.
                worksheet.ReadXml(recipe);

                return result;
            }


            #endregion


            #region Static

            public static ExtendedWorkSheet Create(string filePath)
            {
                // The stem is a new GUID plus the current tick count, giving names such as
                // <guid>.<ticks>.surf and <guid>.<ticks>.tmp. LoadTemporaries and Load rely on
                // this shared stem to pair the two files.
                string temporaryFileName = $"{Guid.NewGuid()}.{DateTime.Now.Ticks}";
                var surfaceFileName = temporaryFileName + K_SURFACE_EXTENSION;
                var tmpFileName = temporaryFileName + ".tmp";

                var worksheet = _GenerateWorkSheet(filePath);

                var result = new ExtendedWorkSheet()
                {
                    _fileName = temporaryFileName,
                    _temporarySurfaceFileName = Path.Combine(StorageHandler.K_PATH_TEMP_STORAGE, surfaceFileName),
                    _temporaryFileName = Path.Combine(StorageHandler.K_PATH_TEMP_STORAGE, tmpFileName),
                    WorkSheet = worksheet
                };

                var hash = result.CurrentHash;

                // Opening a.surf leaves OriginHash empty while CurrentHash is a 44-character
                // Base64 string, so the sheet counts as changed at once and the next auto-save
                // tick writes its temp files. For a worksheet file both hashes match, so nothing
                // is written until its XML differs.
                result.OriginHash = Path.GetExtension(filePath).ToLower().Equals(K_SURFACE_EXTENSION) ? string.Empty : hash;
                result.LastHash = hash;

                return result;
            }

            #endregion


            #region Fields

            /// <summary>
            /// WorkSheet name.
            /// </summary>
            private string _fileName = string.Empty;

            /// <summary>
            /// Temporary surface save file name.
            /// </summary>
            private string _temporarySurfaceFileName = string.Empty;

            /// <summary>
            ///  Temporary file save file name.
            /// </summary>
            private string _temporaryFileName = string.Empty;

            /// <summary>
            /// WorkSheet.
            /// </summary>
            public WorkSheet WorkSheet { get; private set; } = null;


            /// <summary>
            /// gets hash
            /// </summary>
            public string OriginHash { get; set; } = string.Empty;

            /// <summary>
            /// gets hash
            /// </summary>
            public string LastHash { get; set; } = string.Empty;

            /// <summary>
            /// gets hash
            /// </summary>
            public string CurrentHash
            {
                // Serializes and hashes the whole worksheet on every read, so IsFileChanged, and
                // therefore each auto-save tick, pays that cost for every sheet.
                get { return ToHashString(WorkSheet.ToXmlDocument()); }
            }

            /// <summary>
            /// 작업중인 파일이 있는가?
            /// </summary>
            public bool IsFileChanged
            {
                // True when the current XML hash differs from OriginHash; an empty OriginHash, as
                // for a freshly opened .surf, always reads as changed.
                get { return !OriginHash.Equals(CurrentHash); }
            }

            /// <summary>
            /// Gets or sets whether the temporary file changed.
            /// </summary>
            public bool IsTemporaryChanged { get; set; }

            // 임시 파일 저장 타이머
            DispatcherTimer _autoSaveTimer = new DispatcherTimer();
            #endregion

            private ExtendedWorkSheet()
            {
                // Each instance runs its own 20-second timer, which Dispose stops.
                _autoSaveTimer.Interval = new TimeSpan(0, 0, 20);
                _autoSaveTimer.Start();
            }


            /// <summary>
            /// Chooses how to build the WorkSheet by lower-cased extension: .surf opens the surface
            /// and names the sheet after the file, and WorkSheet.K_EXTENSION loads a saved
            /// worksheet. A missing file throws FileNotFoundException first.
            /// </summary>
            private static WorkSheet _GenerateWorkSheet(string filePath)
            {
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException($"{filePath}");
                }

                WorkSheet worksheet = null;
                var extension = Path.GetExtension(filePath).ToLower();
                if (extension.Equals(K_SURFACE_EXTENSION))
                {
                    worksheet = WorkSheet.Create(Path.GetFileNameWithoutExtension(filePath),
                        Next.Net.Surface.Open(filePath));
                }
                else if (extension.Equals(WorkSheet.K_EXTENSION))
                {
                    worksheet = WorkSheet.Load(filePath, false);
                }
                else
                {
                    // Any other extension throws, which makes Create, and so Loads, fail for that
                    // file.
                    throw new NullReferenceException("WorkSheet");
                }

                return worksheet;
            }

            /// <summary>
            /// Layout of the .tmp file: a root element holding the info element followed by the
            /// worksheet's own XML, which Load reads back by those names.
            /// </summary>
            private XmlDocument _ToXml()
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement("root");
                document.AppendChild(root);

                root.AppendChild(_CreateInfoNode(document));
                root.AppendChild(WorkSheet.WriteXml(document));

                return document;
            }

            private XmlNode _CreateInfoNode(XmlDocument document)
            {
                XmlElement infoNode = document.CreateElement(K_FILE_INFO_NODE_NAME);
                infoNode.SetAttribute(K_ORIGIN_FILE_NAME, WorkSheet.FilePath);
                infoNode.SetAttribute("Name", WorkSheet.Name);
                infoNode.SetAttribute("OriginHash", OriginHash);

                return infoNode;
            }

            /// <summary>
            /// The .surf copy of the original surface is written only when missing, so the first
            /// save creates it and later saves keep it. The whole .tmp is rewritten every time,
            /// truncated by FileMode.Create, as UTF-16 without a byte-order mark.
            /// </summary>
            internal void Save()
            {
                if (!File.Exists(_temporarySurfaceFileName))
                {
                    File.WriteAllBytes(_temporarySurfaceFileName, Next.Net.Surface.ToStream(WorkSheet.OriginalSurface, false));
                }

                var xml = this._ToXml();
                using (FileStream fileStream = new FileStream(_temporaryFileName, FileMode.Create, FileAccess.Write))
                {
                    byte[] data = Encoding.Unicode.GetBytes(xml.OuterXml);
                    fileStream.Write(data, 0, data.Length);
                }
            }

            /// <summary>
            /// Stops the timer and deletes both temp files if present. Removing a sheet from
            /// ExtendedWorkSheets calls this, and so does closing the window while the sheet is
            /// unchanged; afterwards LoadTemporaries no longer finds it.
            /// </summary>
            public void Dispose()
            {
                _autoSaveTimer.Stop();

                if (File.Exists(_temporarySurfaceFileName))
                {
                    File.Delete(_temporarySurfaceFileName);
                }

                if (File.Exists(_temporaryFileName))
                {
                    try
                    {
                        File.Delete(_temporaryFileName);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                GC.SuppressFinalize(this);
            }
        }



        /// <summary>
        /// Temporary worksheets for auto save.
        /// </summary>
        internal class ExtendedWorkSheetCollection : ObservableCollection<ExtendedWorkSheet>
        {
            #region Fields
            /// <summary>
            /// The WorkSheetCollection kept in step with this collection; only additions and
            /// removals made here reach it.
            /// </summary>
            internal WorkSheetCollection _collection;
            #endregion

            public ExtendedWorkSheetCollection(WorkSheetCollection collection)
            {
                // A null argument gets a private collection, so nothing outside sees the mirrored
                // sheets.
                if (collection == null)
                {
                    collection = new WorkSheetCollection();
                }

                _collection = collection;

                this.CollectionChanged += ExtendedWorkSheetCollection_CollectionChanged;
            }

            private void ExtendedWorkSheetCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        {
                            foreach (var item in e.NewItems)
                            {
                                _collection.Add((item as ExtendedWorkSheet).WorkSheet);
                            }
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        {
                            foreach (ExtendedWorkSheet item in e.OldItems)
                            {
                                // Removing a wrapper removes its WorkSheet and then disposes the
                                // wrapper, deleting its temp files and with them any unsaved temp
                                // state.
                                _collection.Remove(item.WorkSheet);

                                // Remove temp file.
                                item.Dispose();
                            }
                        }
                        break;
                    // Reset, which Clear raises, is ignored: _collection keeps its sheets and no
                    // temp files are deleted. Replace and Move are not handled either.
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        {

                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Auto save handler for surface file.
        /// </summary>
        private static class FileAutoSaveHandler
        {
            #region Fields 
            /// <summary>
            /// A DispatcherTimer ticks on the dispatcher of the thread that first touches this
            /// class, here the thread running the WorkSheetManager constructor.
            /// </summary>
            private static DispatcherTimer _timer = new DispatcherTimer();
            #endregion

            #region Properties 
            /// <summary>
            /// Gets or sets interval.
            /// </summary>
            public static TimeSpan Interval { get { return _timer.Interval; } set { _timer.Interval = value; } }

            /// <summary>
            /// Set by the WorkSheetManager constructor; every manager assigns the same static
            /// ExtendedWorkSheets.
            /// </summary>
            internal static ExtendedWorkSheetCollection Collection { get; set; } = null;
            #endregion

            #region Constructor 
            /// <summary>
            /// Constructor
            /// </summary>
            static FileAutoSaveHandler()
            {
                _timer.Tick += _timer_Tick;
                _timer.Interval = new TimeSpan(0, 0, 5);
                _timer.Start();
            }

            /// <summary>
            /// Ticked.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private static void _timer_Tick(object sender, EventArgs e)
            {
                if (Collection == null)
                {
                    return;
                }

                foreach (var item in Collection)
                {
                    // IsFileChanged compares with OriginHash, not LastHash, so a changed sheet's
                    // .tmp is rewritten on every tick until a real save updates OriginHash.
                    if (item.IsFileChanged)
                    {
                        item.Save();
                    }
                }
            }
            #endregion
        }
    }
}
