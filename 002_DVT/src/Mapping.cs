namespace DVT
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Variable Mapping 
    /// </summary>
    public class Mapping
    {
        /// <summary>
        /// Represents the MappingDictionary.
        /// </summary>
        public Dictionary<string, string> MappingDictonary
        {
            get
            {
                return this._MappingDictonary;
            }
        }

        /// <summary>
        /// Represents the Mapping Dictionary.
        /// </summary>
        private readonly Dictionary<string, string> _MappingDictonary = new Dictionary<string, string>();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        /// <param name="filePath">Represents the file path.</param>
        public Mapping(string filePath)
        {
            this.Load(filePath);
        }

        /// <summary>
        /// Loads the XML file
        /// </summary>
        /// <param name="filePath">Represents the file path.</param>
        public void Load(string filePath)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(filePath);

            // Query
            XPathNavigator root = document.CreateNavigator();
            XPathExpression selectExpression = root.Compile("/Mappings/Mapping");
            XPathNodeIterator nodeIterator = root.Select(selectExpression);

            // Iterate
            while (nodeIterator.MoveNext())
            {
                string key = nodeIterator.Current.GetAttribute("name", string.Empty);
                
                if (!this._MappingDictonary.ContainsKey(key))
                {
                    this._MappingDictonary.Add(key, nodeIterator.Current.Value.Trim());
                }
            }
        }
    }
}
