/*
 * Loads an XML string once into a read-only XPath document and answers single-value lookups by
 * XPath.
 */
namespace SOLRELIO.Core
{
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// 
    /// </summary>
    public class XmlParser
    {
        private readonly XPathNavigator _XPathNavigator;

        public XmlParser(string xmlData)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Fragment conformance allows several top-level elements; malformed XML throws here in
            // the constructor.
            settings.ConformanceLevel = ConformanceLevel.Fragment;

            XmlReader reader = XmlReader.Create(new System.IO.StringReader(xmlData), settings);
            XPathDocument document = new XPathDocument(reader);
            this._XPathNavigator = document.CreateNavigator();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="xPathAttr"></param>
        /// <returns></returns>
        public string GetString(string xPath, string xPathAttr = "")
        {
            if (this._XPathNavigator == null)
            {
                return string.Empty;
            }

            XPathNavigator node = this._XPathNavigator.SelectSingleNode(xPath);

            if (node == null)
            {
                return string.Empty;
            }

            // A node that has attributes returns an attribute value, never its text: an empty
            // attribute name gives "", and a missing attribute gives "" from GetAttribute.
            if (node.HasAttributes && xPathAttr == string.Empty)
            {
                return string.Empty;
            }

            if (node.HasAttributes && xPathAttr != string.Empty)
            {
                return node.GetAttribute(xPathAttr, string.Empty);
            }

            if (node.HasAttributes == false)
            {
                // A node without attributes returns its Value, which is the concatenated text of
                // the node and its descendants.
                return this._XPathNavigator.SelectSingleNode(xPath).Value;
            }

            return string.Empty;
        }
    }
}
