/*
 * Keeps the list of measurement methods for one profile, shares a single Series with every member,
 * and tracks which method is selected. A Series assigned here is pushed into each method, and also
 * into any method added later through Add, and each assignment makes that method recompute.
 * Collection changes move the selection: an added method becomes selected, and after a removal or
 * clear the first remaining method, or null, is selected. WriteXml and ReadXml save and rebuild
 * the list, recreating methods from the Type attribute.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using ViewModel.Command;
using ViewModel.Commons;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    public class MethodCollection : ObservableCollection<IMethodModel>, IXmlReadWrite {
        #region Static members
        /// <summary>
        /// Shared list that holds one instance of each of the three method kinds.
        /// </summary>
        public static readonly MethodCollection AllMethods = new MethodCollection {
            new DistanceMethodViewModel(),
            new AreaMethodViewModel(),
            new TiltCorrectionMethod(),
        };
        #endregion

        #region Commands
        private Command.Command _addCommand, _removeCommand, _clearCommand;
        public ICommand AddCommand => _addCommand;

        public ICommand RemoveCommand => _removeCommand;

        public ICommand ClearCommand => _clearCommand;
        #endregion
        private ISeries _series;

        public ISeries Series {
            get => _series;
            internal set {
                // The notification is raised before the methods receive the new series, and each
                // method recomputes when it is assigned.
                _series = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Series"));
                foreach (var method in this) {
                    method.Series = _series;
                }
            }
        }

        private IMethodModel _selectedMethod;
        public IMethodModel SelectedMethod {
            get => _selectedMethod;
            set { _selectedMethod = value; OnPropertyChanged(new PropertyChangedEventArgs("SelectedMethod")); }
        }

        public MethodCollection() {
            Func<object, bool> predicate = (x) => x is IMethodModel;
            // Add and Remove can run only when the command parameter is an IMethodModel; Clear is
            // always enabled.
            _addCommand = new Command.Command(x => Add(x as IMethodModel), predicate);
            _removeCommand = new Command.Command(x => Remove(x as IMethodModel), predicate);
            _clearCommand = new Command.Command(x => Clear(), (x) => true); this.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this._CollectionChanged);
        }

        private void _CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // When several methods are added at once, the last one ends up selected.
                    foreach (var method in e.NewItems) {
                        IMethodModel addedModel = method as IMethodModel;
                        SelectedMethod = addedModel;

                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    IMethodModel model = null;
                    try {
                        // Indexing an empty collection throws, and the exception is swallowed, so
                        // the selection becomes null.
                        model = this[0];
                    }
                    catch (Exception) {
                    }
                    SelectedMethod = model;
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the base Add instead of overriding it, so the series is assigned only when the
        /// call goes through a MethodCollection reference; the commands and ReadXml both use this
        /// one.
        /// </summary>
        public void Add(IMethodModel method) {
            if (method != null) {
                // The series is set before the base Add, so the method has already computed with
                // the current profile when CollectionChanged selects it; a null method is still
                // added.
                method.Series = this.Series;
            }
            base.Add(method);
        }

        public void Compute() {
            foreach (var method in this) {
                method.Compute();
            }
        }

        public XmlNode WriteXml(XmlDocument doc) {
            XmlNode node = doc.CreateNode(XmlNodeType.Element, "Methods", "");
            (node as XmlElement).SetAttribute("Count", this.Count.ToString());
            // The cast in the foreach means every item has to derive from MethodBase, or an
            // InvalidCastException is thrown.
            foreach (MethodBase method in this) {
                node.AppendChild(method.WriteXml(doc));
            }

            return node;
        }

        public void ReadXml(XmlNode xmlNode) {
            if (xmlNode.ChildNodes == null) return;

            foreach (XmlNode node in xmlNode.ChildNodes) {
                MethodBase method = null;
                // Only these three Type names are recognized, and nodes with any other type are
                // skipped.
                if (node.Attributes.GetNamedItem("Type").Value == typeof(DistanceMethodViewModel).Name) method = new DistanceMethodViewModel();
                else if (node.Attributes.GetNamedItem("Type").Value == typeof(AreaMethodViewModel).Name) method = new AreaMethodViewModel();
                else if (node.Attributes.GetNamedItem("Type").Value == typeof(TiltCorrectionMethod).Name) method = new TiltCorrectionMethod();

                if (method != null) {
                    // Adding first gives the method the collection's Series, which its ReadXml
                    // needs to turn the stored ratios back into points.
                    this.Add(method);
                    method.ReadXml(node);
                }
            }
        }
    }
}
