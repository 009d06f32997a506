/*
 * Keeps a worksheet's ordered list of profile view models, wires each profile as it enters or
 * leaves the list, and saves or loads the list as an XML recipe file. Every add or remove goes
 * through the collection's own CollectionChanged handler. That handler hands the shared Surface to
 * the profile, renames it through NamingRule against the other profiles' names, and, for ordinary
 * profiles, watches Methods. A tilt-correction method added there inserts its corrected profile
 * right after the source, and removing the method takes that profile out again. Removing a
 * corrected profile also deletes its method from the source, and each removal reselects the first
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ViewModel.Command;
using ViewModel.Commons;
using ViewModel.Profiles.Methods;
using ViewModel.WorkSheets;

namespace ViewModel.Profiles
{
    /// <summary>
    /// The collection subscribes to its own CollectionChanged in the constructor, so Add, Insert,
    /// Remove and Clear all reach the per-profile setup and teardown below.
    /// </summary>
    public class ProfileCollection : ObservableCollection<ProfileViewModel>,
        ISurfaceTask, IXmlReadWrite, IContextMenu, IRecipe
    {
        #region Event
        public delegate void SelectedProfileChangedHandler(object sender, SelectedProfileChangedEventArgs e);
        /// <summary>
        /// Raised on every assignment of SelectedProfile, including null or the current value, and
        /// before PropertyChanged for that change.
        /// </summary>
        public event SelectedProfileChangedHandler SelectedProfileChanged;


        public class SelectedProfileChangedEventArgs
        {
            public ProfileViewModel OldProfile { get; private set; }
            public ProfileViewModel NewProfile { get; private set; }

            public SelectedProfileChangedEventArgs(ProfileViewModel oldItem, ProfileViewModel newItem)
            {
                OldProfile = oldItem;
                NewProfile = newItem;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Profiles added later get this value in _Add_ProfileSetting; assigning here pushes it to
        /// every profile already listed, which rebuilds the series of those that have a shape.
        /// </summary>
        public Next.Net.Surface Surface
        {
            get { return _surface; }
            set
            {
                _surface = value;

                foreach (var x in this)
                {
                    x.Surface = _surface;
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Surface)));
            }
        }

        public ProfileViewModel SelectedProfile
        {
            get { return _selectedProfile; }
            set
            {
                // The old value is captured first so handlers get both profiles; with no equality
                // check, OldProfile can equal NewProfile.
                ProfileViewModel oldProfile = _selectedProfile;
                _selectedProfile = value;
                SelectedProfileChanged?.Invoke(this, new SelectedProfileChangedEventArgs(oldProfile, value));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedProfile)));
            }
        }
        #endregion

        #region Fields
        private ProfileViewModel _selectedProfile;
        private Next.Net.Surface _surface;
        #endregion

        #region IContextMenu
        public ICommand SaveRecipeCommand { get; private set; }
        public ICommand LoadRecipeCommand { get; private set; }
        public IList<ContextMenuStructure> MenuList { get { return _menuList; } }
        #endregion

        #region EventAction
        /// <summary>
        /// On a Name change, writes back what NamingRule.NewName returns for the requested name and
        /// the names of every other profile.
        /// </summary>
        private void _Profile_PropertyChangedCallback(object sender, PropertyChangedEventArgs e)
        {
            ProfileViewModel profile = (ProfileViewModel)sender;
            if (e.PropertyName.Equals(nameof(ProfileViewModel.Name)))
            {
                profile.Name = NamingRule.NewName(this.Where(x => x.Equals(profile) is false).Select(x => x.Name) , profile.Name);
            }
        }

        /// <summary>
        /// Keeps corrected profiles in step with the Methods of the ordinary profiles they come
        /// from; only TiltCorrectionMethod items are handled, all other methods are ignored.
        /// </summary>
        private void _TrackingProfileMethodCollection(object o, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (TiltCorrectionMethod tiltMethod in e.NewItems.OfType<TiltCorrectionMethod>())
                    {
                        // The source is the profile whose Series equals the method's Series; a
                        // source at index 2 puts the corrected profile at index 3. With no match
                        // FirstOrDefault gives null, IndexOf gives -1 and nothing is inserted.
                        ProfileViewModel profile = this.Where(x => x.Series.Equals(tiltMethod.Series)).FirstOrDefault();
                        int srcIdx = IndexOf(profile);
                        if (srcIdx != -1)
                        {
                            // Insert raises the Add notification, so the corrected profile is also
                            // set up and becomes the selection.
                            Insert(srcIdx + 1, (ProfileViewModel)tiltMethod.TiltCorrectedProfile);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (TiltCorrectionMethod tiltMethod in e.OldItems.OfType<TiltCorrectionMethod>())
                    {
                        Remove((ProfileViewModel)tiltMethod.TiltCorrectedProfile);
                    }
                    break;
                default:
                    break;
            }
        }


        private readonly static string K_DEFAULT_NAME = "Profile";
        private void _Add_ProfileSetting(ProfileViewModel profile)
        {
            // Exact runtime type check: corrected profiles get no Methods tracking, so methods on
            // them never insert further profiles.
            bool isTiltCorrected = profile.GetType().Equals(typeof(TiltCorrectedProfile));

            profile.Surface = Surface;
            // Subscribed before the default name is assigned so that name already passes through
            // the renaming handler.
            profile.PropertyChanged += _Profile_PropertyChangedCallback;

            if (isTiltCorrected is false)
            {
                profile.Methods.CollectionChanged += _TrackingProfileMethodCollection;
            }

            // Every new profile starts as "Profile"; the handler above then adjusts it against the
            // others.
            profile.Name = K_DEFAULT_NAME;
            SelectedProfile = profile;
        }

        /// <summary>
        /// Undoes _Add_ProfileSetting and, for a corrected profile, removes the
        /// TiltCorrectionMethod that produced it from its source profile.
        /// </summary>
        private void _Remove_ProfileSetting(ProfileViewModel profile)
        {
            bool isTiltCorrected = profile.GetType().Equals(typeof(TiltCorrectedProfile));

            profile.Surface = null;
            profile.PropertyChanged -= _Profile_PropertyChangedCallback;

            if (isTiltCorrected is false)
            {
                profile.Methods.CollectionChanged -= _TrackingProfileMethodCollection;
            }

            // Cleared here; the Remove branch of _CollectionChanged then selects the first
            // remaining profile.
            SelectedProfile = null;

            if (isTiltCorrected)
            {
                // The source is matched by Series against OriginSeries; if it is no longer listed,
                // or holds no method pointing at this profile, nothing more is done.
                ProfileViewModel originProfile = this.Where(x => x.Series.Equals((profile as TiltCorrectedProfile).OriginSeries)).FirstOrDefault();
                if (originProfile is null) return;

                IMethodModel method = originProfile.Methods
                    .Where(x => x is TiltCorrectionMethod)
                    .Where(x => (x as TiltCorrectionMethod).TiltCorrectedProfile.Equals(profile)).FirstOrDefault();

                if (method is null) return;

                // This raises the source's Methods change, whose Remove branch calls Remove for
                // this profile; it has already left the collection, so Remove finds nothing and
                // the chain stops.
                originProfile.Methods.Remove(method);
            }
        }

        private void _CollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var x in e.NewItems) _Add_ProfileSetting(x as ProfileViewModel);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // After each removed item the selection moves to the first remaining profile,
                    // or null once the list is empty.
                    foreach (var x in e.OldItems)
                    {
                        _Remove_ProfileSetting(x as ProfileViewModel);
                        ProfileViewModel newSelectedItem = null;
                        try
                        {
                            // On an empty collection the indexer throws
                            // ArgumentOutOfRangeException; the catch turns that into a null
                            // selection.
                            newSelectedItem = this[0];
                        }
                        catch (Exception) { }
                        SelectedProfile = newSelectedItem;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var x in e.OldItems) _Remove_ProfileSetting(x as ProfileViewModel);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Removes from the front one item at a time so each profile raises its own Remove
        /// notification and is detached, and corrected profiles unlink their methods, rather than a
        /// single Reset.
        /// </summary>
        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveAt(0);
        }

        public ProfileCollection()
        {
            CollectionChanged += _CollectionChanged;

            // Both commands can always execute; a parameter that is not a WorkSheet reaches the
            // handler as null.
            SaveRecipeCommand
                = new ViewModel.Command.Command(o => ExecuteSaveRecipe(o as WorkSheet), o => true);
            LoadRecipeCommand
                = new ViewModel.Command.Command(o => ExecuteLoadRecipe(o as WorkSheet), o => true);

            InitContextMenu();
        }

        #region ContextMenu
        public List<ContextMenuStructure> _menuList = new List<ContextMenuStructure>();
        private void InitContextMenu()
        {
            ContextMenuStructure saveMenu = new ContextMenuStructure()
            {
                Header = "Save Profile Recipe(*.rep)",
                Command = SaveRecipeCommand,
            };
            _menuList.Add(saveMenu);

            ContextMenuStructure loadMenu = new ContextMenuStructure()
            {
                Header = "Load Profile Recipe(*.rep)",
                Command = LoadRecipeCommand,
            };
            _menuList.Add(loadMenu);
        }

        /// <summary>
        /// The file is read as UTF-8 and parsed before anything changes, so an unreadable or
        /// malformed file only shows a message and leaves the current profiles as they are.
        /// </summary>
        private void ExecuteLoadRecipe(WorkSheet workSheet)
        {
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "Recipe(*rep)|*.rep";
            bool? result = ofd.ShowDialog();

            if (result == true)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                try
                {
                    string xmlText;
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(ofd.FileName, System.Text.Encoding.UTF8))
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

                if (workSheet.Profiles.Count > 0)
                {
                    // The count is taken once and the front item removed that many times, emptying
                    // the worksheet's profiles before the recipe is read.
                    for (int i = 0, count = workSheet.Profiles.Count; i < count; ++i)
                    {
                        workSheet.Profiles.RemoveAt(0);
                    }
                }

                workSheet.ReadXml(doc.DocumentElement);
            }
        }

        /// <summary>
        /// Nothing is saved when the list is empty. The file holds a WorkSheet root whose only
        /// child is this collection's Profiles element; loading passes that root to
        /// WorkSheet.ReadXml.
        /// </summary>
        private void ExecuteSaveRecipe(WorkSheet workSheet)
        {
            if (Count > 0)
            {
                Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
                sfd.Filter = "Recipe(*rep)|*.rep";

                var result = sfd.ShowDialog();
                if (result == true)
                {
                    string path = sfd.FileName;

                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

                    var node = doc.CreateElement("WorkSheet");
                    doc.AppendChild(node);

                    node.AppendChild(WriteXml(doc));

                    doc.Save(path);
                }
            }
        }
        #endregion

        #region IXmlRW
        /// <summary>
        /// Creates one profile per child node, in document order; the Count attribute written by
        /// WriteXml is not read.
        /// </summary>
        public void ReadXml(System.Xml.XmlNode node)
        {
            if (node.ChildNodes is null) return;

            foreach (System.Xml.XmlNode xNode in node.ChildNodes)
            {
                ProfileViewModel profile = new ProfileViewModel();
                // Added before reading so the profile already holds the shared Surface, which its
                // shape points are converted against, and its Methods are already tracked while
                // they load.
                Add(profile);
                profile.ReadXml(xNode);
            }
        }

        /// <summary>
        /// Builds a Profiles element whose Count attribute is the number of profiles, with one
        /// child per profile, corrected ones included, in list order.
        /// </summary>
        public System.Xml.XmlNode WriteXml(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlNode profiles = doc.CreateNode(System.Xml.XmlNodeType.Element, "Profiles", "");
            (profiles as System.Xml.XmlElement).SetAttribute(nameof(ProfileCollection.Count), this.Count.ToString());

            foreach (var x in this)
            {
                profiles.AppendChild(x.WriteXml(doc));
            }
            return profiles;
        }
        #endregion
    }


    /// <summary>
    /// Base for items owning a point series; setting Surface also hands it to the Series held at
    /// that moment.
    /// </summary>
    public abstract class SeriesBase : SurfaceTask, ISeriesAble
    {
        public override Next.Net.Surface Surface
        {
            get { return base.Surface; }
            set
            {
                base.Surface = value;
                Series.Surface = value;
            }
        }

        public virtual Series.ISeries Series
        {
            get { return _series; }
            set
            {
                _series = value;
                OnPropertyChanged(nameof(Series));
            }
        }
        /// <summary>
        /// Starts with a new PointSeries so Series is non-null before any shape is set.
        /// </summary>
        private Series.ISeries _series = new Series.PointSeries();
    }

    /// <summary>
    /// A profile drawn on the surface: GeometryParser turns the Shape's geometry into a series that
    /// is shared with Methods and Roughness.
    /// </summary>
    public class ProfileViewModel : SeriesBase, IProfile, IXmlReadWrite,
        IContextMenu, IProfileToCSV, IRecipe
    {
        public override Next.Net.Surface Surface
        {
            get { return base.Surface; }
            set
            {
                base.Surface = value;

                // A new surface re-derives the series from the existing shape; with either missing
                // the series is left as it is.
                if (Surface is null || Shape is null) return;

                _ShapePropertyChangedCallback(null, new PropertyChangedEventArgs(nameof(Shape.Geometry)));
            }
        }

        public override Series.ISeries Series
        {
            get { return base.Series; }
            set
            {
                // base.Series raises its notification first; methods and roughness then receive
                // the same series instance.
                base.Series = value;
                _methods.Series = base.Series;
                _roughness.Series = base.Series;
            }
        }

        private Next.Net.WPF.Controls.Shapes.ShapeBase _shape;
        public Next.Net.WPF.Controls.Shapes.ShapeBase Shape
        {
            get { return _shape; }
            set
            {
                // The old shape is unsubscribed first so its later geometry edits no longer
                // rebuild this profile.
                if (_shape is not null)
                {
                    _shape.PropertyChanged -= _ShapePropertyChangedCallback;
                }
                _shape = value;
                if (_shape is not null)
                {
                    // Series is rebuilt at once, before subscribing, so it matches the new shape
                    // even if the geometry never changes; setting null keeps the last series.
                    _ShapePropertyChangedCallback(null, new PropertyChangedEventArgs(nameof(Shape.Geometry)));
                    _shape.PropertyChanged += _ShapePropertyChangedCallback;
                }
                OnPropertyChanged(nameof(Shape));
            }
        }

        #region Roughness
        private Methods.RoughnessViewModel _roughness = new Methods.RoughnessViewModel();
        public Methods.RoughnessViewModel Roughness { get { return _roughness; } set { _roughness = value; OnPropertyChanged(nameof(Roughness)); } }
        #endregion
        #region Method
        private MethodCollection _methods = new MethodCollection();
        public MethodCollection Methods { get { return _methods; } private set { _methods = value; OnPropertyChanged(nameof(Methods)); } }
        #endregion

        #region ContextMenu
        public IList<ContextMenuStructure> MenuList { get { return _menuList; } }
        public ICommand SaveProfileToCSVCommand { get; private set; }
        public ICommand SaveRecipeCommand { get; private set; }
        public ICommand LoadRecipeCommand { get; private set; }
        #endregion

        #region ContextMenu
        public List<ContextMenuStructure> _menuList = new List<ContextMenuStructure>();
        #endregion

        /// <summary>
        /// Only the CSV command is created here, and the context menu gets that single entry.
        /// </summary>
        public ProfileViewModel()
        {
            SaveProfileToCSVCommand =
                new ViewModel.Command.Command(o => ExecuteSaveProfileToCSV(o as WorkSheet), o => true);
            InitContextMenu();
        }

        #region ContextMenu
        private void ExecuteSaveProfileToCSV(WorkSheet workSheet)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "CSV(*csv)|*.csv";

            var result = sfd.ShowDialog();
            if (result == true)
            {
                WriteCSV(sfd.FileName);
            }
        }

        /// <summary>
        /// Writes a text report: the profile name, one " , X, Y" row per point under an empty Chart
        /// column, then the method count and result rows.
        /// </summary>
        private void WriteCSV(string path)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path))
            {
                sw.WriteLine("ProfileName : {0}", Name);
                sw.WriteLine("Chart, X, Y");
                // The foreach casts each series element to ProfilePoint.
                foreach (Series.ProfilePoint xy in Series)
                {
                    sw.WriteLine(" , {0}, {1}", xy.X, xy.Y);
                }

                sw.WriteLine("MethodCount : {0}", Methods.Count());

                sw.WriteLine("MethodType, Result");
                // Distance methods write length, width and height; area methods write their area;
                // any other method type adds no rows but still counts in MethodCount.
                foreach (var method in Methods)
                {
                    if (method is DistanceMethodViewModel)
                    {
                        var distMethod = method as DistanceMethodViewModel;
                        sw.WriteLine("DistanceType, Distance, XDiff, YDiff");
                        sw.WriteLine(", {0}, {1}, {2}",
                            distMethod.Length, distMethod.Width, distMethod.Height);
                    }
                    else if (method is AreaMethodViewModel)
                    {
                        var areaMethod = method as AreaMethodViewModel;
                        sw.WriteLine("AreaType, Area");
                        sw.WriteLine(", {0}", areaMethod.Area);
                    }
                }
            }
        }

        private void InitContextMenu()
        {
            ContextMenuStructure saveProf2CSV = new ContextMenuStructure()
            {
                Header = "Save Profile To CSV(*.rep)",
                Command = SaveProfileToCSVCommand,
            };
            _menuList.Add(saveProf2CSV);
        }
        #endregion

        #region Shape Event
        /// <summary>
        /// Only Geometry changes rebuild the series, from the current Surface and the shape's
        /// geometry; the sender is unused, so the setters above call this directly with null.
        /// </summary>
        private void _ShapePropertyChangedCallback(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(Shape.Geometry)))
            {
                Series = GeometryParser.CreateProfile(Surface, Shape.Geometry);
            }
        }
        #endregion

        #region IXmlRW
        public System.Xml.XmlNode WriteXml(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlNode profile = doc.CreateNode(System.Xml.XmlNodeType.Element, "Profile", "");

            // The geometry node is always the first child, even without a shape, where a null
            // geometry is passed.
            profile.AppendChild(XmlGenerator.GeometryToNode(doc, Surface, Shape?.Geometry));

            // The methods node is written only when methods exist, so ReadXml treats a missing
            // second child as none.
            if (Methods.Count > 0)
            {
                profile.AppendChild(Methods.WriteXml(doc));
            }

            return profile;
        }

        public void ReadXml(System.Xml.XmlNode node)
        {
            // Only a LineGeometry type builds a shape, from Start and End converted against
            // Surface; ellipse, rectangle and unknown types leave Shape unset.
            if (node.FirstChild.Name == nameof(Surface))
            {
                switch (node.FirstChild.Attributes.GetNamedItem("Type").Value)
                {
                    case nameof(System.Windows.Media.LineGeometry):
                        var lineShape = new Next.Net.WPF.Controls.Shapes.LineShape();
                        lineShape.Start = XmlGenerator.NodeToShapePoint(
                            node.FirstChild.Attributes.GetNamedItem(nameof(Next.Net.WPF.Controls.Shapes.LineShape.Start)).Value, Surface);
                        lineShape.End = XmlGenerator.NodeToShapePoint(
                            node.FirstChild.Attributes.GetNamedItem(nameof(Next.Net.WPF.Controls.Shapes.LineShape.End)).Value, Surface);
                        // Assigning Shape rebuilds Series from the line immediately.
                        Shape = lineShape;
                        break;
                    case nameof(System.Windows.Media.EllipseGeometry):
                        break;
                    case nameof(System.Windows.Media.RectangleGeometry):
                        break;
                }
            }

            // XmlNodeList's indexer returns null when there is no second child, as for a profile
            // saved without methods.
            System.Xml.XmlNode methodsNode = node.ChildNodes[1];
            if (methodsNode is not null)
            {
                Methods.ReadXml(methodsNode);
            }
        }

        #endregion
    }
}
