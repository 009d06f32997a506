/*
 * Base for profile measurement methods. It holds the full profile Series and a SelectedSeries
 * subset, and it recomputes through the abstract Compute whenever either one is assigned. It saves
 * the selection to XML as positions relative to the series length, and on load it turns them back
 * into points of the current Series by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using ViewModel.Commons;
using ViewModel.Profiles.Series;

namespace ViewModel.Profiles.Methods {
    public abstract class MethodBase : SeriesBase, IMethodModel, IXmlReadWrite {
        private ISeries _SelectedSeries = new PointSeries();
        public virtual ISeries SelectedSeries {
            get => _SelectedSeries;
            protected set {
                _SelectedSeries = value;
                // Compute runs before the change notification, so listeners already see the
                // updated results.
                Compute();
                OnPropertyChanged("SelectedSeries");
            }
        }

        public override ISeries Series {
            get { return base.Series; }
            set {
                base.Series = value;
                Compute();
            }
        }

        public abstract void Compute();

        /// <summary>
        /// Each selected point is written as its index divided by the origin count; index 50 of 200
        /// points gives 0.25. Any exception, such as a null origin, is swallowed, and the node is
        /// returned with whatever points had been appended so far.
        /// </summary>
        private XmlNode _SelectedSeriesToRatiosNode(XmlDocument document, ISeries origin, ISeries selected) {
            var node = document.CreateNode(XmlNodeType.Element, "SelectedSeries", "");
            try {
                var length = origin.Count;
                var ratios = selected.Select(p => origin.IndexOf(p) / (double)length)
                                     .Select(ratio => {
                                         var pointNode = document.CreateNode(XmlNodeType.Element, "Point", "");
                                         // ToString here and double.Parse in ReadXml both use the
                                         // current culture.
                                         pointNode.InnerText = ratio.ToString();
                                         return pointNode;
                                     });

                foreach (var ratio in ratios) {
                    node.AppendChild(ratio);
                }
            }
            catch (Exception ex) {
            }

            return node;
        }

        public virtual XmlNode WriteXml(XmlDocument document) {
            var node = document.CreateNode(XmlNodeType.Element, "Method", "");
            var element = node as XmlElement;
            element.SetAttribute("Type", this.GetType().Name);
            element.SetAttribute("Name", Name);
            node.AppendChild(_SelectedSeriesToRatiosNode(document, Series, SelectedSeries));

            return node;
        }

        public virtual void ReadXml(XmlNode node) {
            // Needs a Name attribute and the SelectedSeries node as the first child. Series must
            // already be set, because the ratios are turned back into indices of it.
            Name = node.Attributes["Name"].Value;
            var ratiosNode = node.ChildNodes[0];
            List<ProfilePoint> points = new List<ProfilePoint>();
            foreach (var pointNode in ratiosNode.ChildNodes) {
                // Rounding to six decimals absorbs floating error before the cast truncates: 0.25
                // × 200 gives 50, and a product such as 49.9999999 also becomes 50 instead of 49.
                var index = (int)Math.Round(double.Parse((pointNode as XmlNode).InnerText) * Series.Count, 6);
                points.Add(Series[index]);
            }

            // Assigning through the setter runs Compute on the restored selection.
            this.SelectedSeries = new PointSeries(points);
        }
    }
}
