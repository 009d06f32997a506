using Next.Net;
using ViewModel.Command;
using ViewModel.Commons;
using ViewModel.WorkSheets;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml;

namespace ViewModel.Filters
{
    /// <summary>
    /// 필터 RICH 조합을 위한 Viewmodel 구현
    /// </summary>
    public abstract class FilterViewModel : ViewModelBase, IXmlReadWrite
    {
        /// <summary> 필터 이름 </summary>
        public string Name => _name;
        string _name = string.Empty;
        /// <summary> 필터 Parameter Collection </summary>
        public FilterParameterCollection Parameters { get; private set; }

        /// <summary>
        /// 필터 기본 생성자
        /// </summary>
        /// <param name="name">필터 이름</param>
        protected FilterViewModel(string name)
        {
            _name = name;
            // Defaults come from the subclass. Clone then replaces them with a copy.
            Parameters = InitializeFilterParameters();
        }

        /// <summary>
        /// 필터 파라미터 초기화 메서드
        /// </summary>
        protected abstract FilterParameterCollection InitializeFilterParameters();

        /// <summary>
        /// 필터 복제본 Viewmodel 생성
        /// </summary>
        /// <returns>생성 된 필터 복제본</returns>
        public FilterViewModel Clone()
        {
            // Runs the subclass constructor, so Name and the default parameters are rebuilt, then
            // overwritten with this instance's copied values.
            var clone = Activator.CreateInstance(this.GetType()) as FilterViewModel;
            clone.Parameters = Parameters.Clone() as FilterParameterCollection;
            return clone;
        }

        /// <summary>
        /// 실제 필터 작동부 Next namespace filter 함수 사용
        /// </summary>
        /// <param name="src">소스</param>
        /// <param name="dst">최종 목적지</param>
        public abstract void Do(Next.Net.Surface src, Next.Net.Surface dst);
        public virtual XmlNode WriteXml(XmlDocument doc)
        {
            XmlNode filterNode = doc.CreateNode(XmlNodeType.Element, "Filter", "");
            (filterNode as XmlElement).SetAttribute("Name", Name);
            // Parameters is the first child of Filter, and ReadXml depends on that position.
            filterNode.AppendChild(Parameters.WriteXml(doc));
            return filterNode;
        }
        public virtual void ReadXml(XmlNode node)
        {
            // Only parameter values are restored. The Name attribute is not read, so the node must
            // be read by a filter of the matching type.
            Parameters.ReadXml(node.ChildNodes[0]);
        }
    }
}
