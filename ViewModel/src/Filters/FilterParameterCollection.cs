/*
 * Stores each filter's named parameter values, observable for binding and written to XML as
 * Parameter elements inside a Parameters element. Cloning builds new parameter objects, so a
 * copied filter can change its values without affecting the filter it came from. Reading a recipe
 * only updates parameters whose names already exist, so the defaults a filter creates decide which
 * parameters it has.
 */
using ViewModel.Commons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace ViewModel.Filters
{
    public class FilterParameter : ViewModelBase, IXmlReadWrite, ICloneable
    {
        /// <summary>
        /// 필터의 파라미터 이름
        /// </summary>
        public string ParameterName { get; set; }
        /// <summary>
        /// Holds either the default value from the filter, such as 3 or 20.0f, or a string after a
        /// recipe load.
        /// </summary>
        private object _parameterValue = null;
        /// <summary>
        /// 내부 필터 파라미터 값
        /// </summary>
        public object ParameterValue
        {
            get => _parameterValue;
            set
            {
                _parameterValue = value;
                // Raised on every assignment, including when the value set equals the old one.
                OnPropertyChanged("ParameterValue");
            }
        }
        /// <summary>
        /// 필터 파라미터 생성자
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public FilterParameter(string name, object value)
        {
            ParameterName = name;
            ParameterValue = value;
        }
        /// <summary>
        /// 필터 파라미터 생성자
        /// </summary>
        public FilterParameter() { }

        /// <summary>
        /// The value is written with ToString, so 3 is stored as "3". On reload the collection's
        /// ReadXml puts back the string, and the filters convert it.
        /// </summary>
        public XmlNode WriteXml(XmlDocument doc)
        {
            XmlNode parameterNode = doc.CreateNode(XmlNodeType.Element, "Parameter", "");
            (parameterNode as XmlElement).SetAttribute("ParameterName", ParameterName);
            (parameterNode as XmlElement).SetAttribute("ParameterValue", ParameterValue.ToString());
            return parameterNode;
        }

        public void ReadXml(XmlNode node)
        {
        }

        /// <summary>
        /// Creates a new object carrying the same name and value reference.
        /// </summary>
        public object Clone()
        {
            return new FilterParameter()
            {
                ParameterName = ParameterName,
                ParameterValue = ParameterValue
            };
        }
    }

    public class FilterParameterCollection : ObservableCollection<FilterParameter>, IXmlReadWrite, ICloneable
    {
        public FilterParameterCollection() : base() { }
        public FilterParameterCollection(IEnumerable<FilterParameter> parameters) : base()
        {
            foreach (var item in parameters)
            {
                this.Add(item);
            }
        }

        public object Clone()
        {
            // Clones each parameter in order, so the copy has separate FilterParameter objects.
            return new FilterParameterCollection(this.Select(x => x.Clone() as FilterParameter));
        }

        public void ReadXml(XmlNode node)
        {
            if (node.ChildNodes == null) return;
            foreach (XmlNode item in node.ChildNodes)
            {
                // Attributes are read by position: the first is taken as the name and the second
                // as the value, matching the order FilterParameter.WriteXml sets them.
                var param = new FilterParameter(item.Attributes[0].Value, item.Attributes[1].Value);
                var original = this.Where(m => m.ParameterName == param.ParameterName).FirstOrDefault();

                // Names not in the collection are ignored, and parameters absent from the node
                // keep their current values. When names repeat, only the first match is updated.
                if (original != null) original.ParameterValue = param.ParameterValue;
            }
        }

        public XmlNode WriteXml(XmlDocument doc)
        {
            XmlNode parameterNode = doc.CreateNode(XmlNodeType.Element, "Parameters", "");
            foreach (var item in this)
            {
                parameterNode.AppendChild(item.WriteXml(doc));
            }
            return parameterNode;
        }
    }
}
