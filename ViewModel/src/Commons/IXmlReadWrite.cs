/*
 * Writes an object into an XML node and reads it back.
 */
using System.Xml;

namespace ViewModel.Commons
{
    public interface IXmlReadWrite
    {
        XmlNode WriteXml(XmlDocument document);
        void ReadXml(XmlNode node);
    }
}
