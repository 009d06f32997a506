/*
 * Holds an ordered chain of image filters for one worksheet and re-applies the whole chain after
 * every change to the list. Add, Remove, Move and Clear hide the base collection methods, so each
 * change is followed by Run. Run starts from a copy of the owner's original surface, passes each
 * filter's output into the next filter, and stores the final result as the owner's surface.
 * Commands wrap these operations for binding. Two context-menu entries save the chain to an XML
 * recipe file or load it back, with a WorkSheet root holding a Filters element and one child per
 * filter.
 */
using ViewModel.Commons;
using ViewModel.WorkSheets;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Surface = Next.Net.Surface;

namespace ViewModel.Filters
{
    /// <summary>
    /// Add, Remove, Move and Clear below are hiding (new) members, not overrides. Calls made
    /// through an ObservableCollection or IList reference therefore reach the base methods and skip
    /// Run.
    /// </summary>
    public class FilterCollection : ObservableCollection<FilterViewModel>, IXmlReadWrite, IContextMenu, IRecipe
    {
        /// <summary>
        /// One instance of each available filter type, in display order. The collection initializer
        /// calls this class's Add, so Run is invoked for each entry, but with no Owner set it does
        /// nothing.
        /// </summary>
        public static readonly FilterCollection FilterLists = new FilterCollection()
        {
            new Filters.ReverseFilter(),
            new Filters.HistogramUpperNoiseFilter(),
            new Filters.HistogramUnderNoiseFilter(),
            new Filters.MedianFilter(),
            new Filters.LowPassFilter(),
            new Filters.HighPassFilter(),
            new Filters.TiltRemover(),
            new FillIns.XFill(),
            new FillIns.YFill(),
            new FillIns.LinearFill(),
            new FillIns.QuadraticFill(),
        };
        /// <summary>
        /// The worksheet whose OriginalSurface is the chain's input and whose Surface receives the
        /// output. While it is null, Run changes nothing.
        /// </summary>
        public WorkSheet Owner { get; internal set; } = null;
        public ICommand AddCommand { get; private set; }
        public ICommand RemoveCommand { get; private set; }
        public ICommand ClearCommand { get; private set; }
        public ICommand SaveRecipeCommand { get; private set; }
        public ICommand LoadRecipeCommand { get; private set; }

        public IList<ContextMenuStructure> MenuList => _menuList;
        /// <summary>
        /// Filled once by InitContextMenu with the save and load entries, and exposed through
        /// MenuList.
        /// </summary>
        public List<ContextMenuStructure> _menuList = new List<ContextMenuStructure>();

        /// <summary>
        /// Filter Collection 생성자
        /// </summary>
        public FilterCollection()
        {
            // Add and Remove can execute only when the command parameter is a FilterViewModel.
            AddCommand = new Command.Command((o) =>
            {
                this.Add(o as FilterViewModel);
            }, o => o is FilterViewModel);
            RemoveCommand = new Command.Command((o) =>
            {
                this.Remove(o as FilterViewModel);
            }, o => o is FilterViewModel);
            // Clear can execute only when the command parameter is a FilterCollection, although it
            // always clears this collection.
            ClearCommand = new Command.Command((o) =>
            {
                this.Clear();
            }, o => o is FilterCollection);
            // Save and load are always enabled. A parameter that is not a WorkSheet reaches them
            // as null.
            SaveRecipeCommand = new Command.Command((o) =>
            {
                ExecuteSaveRecipe(o as WorkSheet);
            }, o => true);
            LoadRecipeCommand = new Command.Command((o) =>
            {
                ExecuteLoadRecipe(o as WorkSheet);
            }, o => true);
            // Must run after the commands are assigned, because each menu entry stores the command
            // reference it sees at that moment; called earlier, the entries would hold null.
            InitContextMenu();
        }
        /// <summary>
        /// Filter ContextMenu 초기화 하는 함수
        /// </summary>
        private void InitContextMenu()
        {
            ContextMenuStructure saveContext = new ContextMenuStructure()
            {
                Header = "Save Filter Recipe(*.rep)",
                Command = SaveRecipeCommand
            };
            _menuList.Add(saveContext);
            ContextMenuStructure loadContext = new ContextMenuStructure()
            {
                Header = "Load Filter Recipe(*.rep)",
                Command = LoadRecipeCommand
            };
            _menuList.Add(loadContext);
        }
        /// <summary>
        /// Filter Recipe 저장시 실행하는 함수
        /// </summary>
        /// <param name="workSheet"></param>
        private void ExecuteSaveRecipe(WorkSheet workSheet)
        {
            // With an empty chain, no dialog is shown and nothing is written.
            if (this.Count > 0)
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog() { Filter = "Recipe(*rep)|*.rep" };
                var result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    string path = saveFileDialog.FileName;
                    XmlDocument doc = new XmlDocument();
                    XmlElement root = doc.CreateElement(nameof(WorkSheet));
                    doc.AppendChild(root);
                    root.AppendChild(WriteXml(doc));
                    doc.Save(path);
                }
            }
        }
        /// <summary>
        /// Filter Recipe 로드시 실행하는 함수
        /// </summary>
        /// <param name="workSheet"></param>
        private void ExecuteLoadRecipe(WorkSheet workSheet)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog { Filter = "Recipe(*rep)|*.rep" };
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    string xmlText;
                    // The file is read as UTF-8 text and then parsed. Any read or parse failure
                    // shows a message and returns before the worksheet's filters are touched.
                    using (StreamReader sr = new StreamReader(openFileDialog.FileName, Encoding.UTF8))
                    {
                        xmlText = sr.ReadToEnd();
                    }
                    doc.LoadXml(xmlText);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Fail read file : " + ex.Message);
                    return;
                }
                // The target worksheet's filters are cleared first, which also re-runs the now
                // empty chain. Only then does the worksheet read the whole document element.
                workSheet.Filters.Clear();
                workSheet.ReadXml(doc.DocumentElement);
            }
        }
        public new void Move(int oldIndex, int newIndex)
        {
            base.Move(oldIndex, newIndex);
            Run();
        }
        public new void Add(FilterViewModel filter)
        {
            base.Add(filter);
            Run();
        }
        public new void Remove(FilterViewModel filter)
        {
            base.Remove(filter);
            Run();
        }
        /// <summary>
        /// index is the number of leading filters to apply, and -1 means all of them. With three
        /// filters, Run() applies filters 0, 1 and 2, while Run(2) applies only 0 and 1. Each
        /// filter reads src and writes dst, and src is then replaced by a copy of dst so the next
        /// filter reads the previous output.
        /// </summary>
        public void Run(int index = -1)
        {
            index = index == -1 ? this.Count : index;
            try
            {
                Surface src = null;
                if (Owner != null)
                {
                    // Works on a copy so the filters never modify the owner's OriginalSurface.
                    src = Owner.OriginalSurface.Clone() as Surface;
                    // dst is reused across every step, so at the start of each step it already
                    // holds the previous output. Filters that only modify dst therefore work on
                    // that output.
                    Surface dst = src.Clone() as Surface;
                    for (int i = 0; i < index; i++)
                    {
                        this[i].Do(src, dst);
                        src = dst.Clone() as Surface;
                    }
                    // With zero filters, or index 0, the owner's surface becomes an unmodified
                    // copy of the original.
                    Owner.Surface = src;
                }

            }
            catch (Exception err)
            {
                throw err;
            }
        }
        public new void Clear()
        {
            base.Clear();
            Run();
        }
        /// <summary>
        /// Recipe 저장 시 필터 부분 XML Write
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public XmlNode WriteXml(XmlDocument doc)
        {
            // Count records how many filters follow; the children are written in chain order.
            XmlNode filtersNode = doc.CreateNode(XmlNodeType.Element, nameof(Filters), "");
            (filtersNode as XmlElement).SetAttribute("Count", Count.ToString());
            foreach (var filter in this)
            {
                filtersNode.AppendChild(filter.WriteXml(doc));
            }
            return filtersNode;
        }
        /// <summary>
        /// Recipe READ시 필터 부분 실행 
        /// </summary>
        /// <param name="node"></param>
        public void ReadXml(XmlNode node)
        {
            // Filters read from the node are appended to the existing ones, not substituted for
            // them. A child without a Name attribute makes GetNamedItem return null, and reading
            // its Value throws.
            if (node.ChildNodes == null) return;
            foreach (XmlNode item in node.ChildNodes)
            {
                FilterViewModel filter = FilterFactory.Create(item.Attributes.GetNamedItem("Name").Value);
                filter.ReadXml(item);
                // Add re-runs the chain for every filter read, and Run runs it once more at the
                // end, so n filters cause n+1 runs.
                Add(filter);
            }
            Run();
        }
    }
}
