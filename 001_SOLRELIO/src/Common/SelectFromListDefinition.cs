namespace SOLRELIO.Common
{
    using System;
    using SOLRELIO.Configuration;
    using SOLRELIO.Util;



    [Serializable()]
    public class SelectFromListDefinition : ControlDefinition
    {

        [ConfigXMLField("enumeration")]
        public string Enumeration { get; set; }

        [ConfigXMLField("property")]
        public string Property { get; set; }

        /// <summary>
        /// Property to hold the type of list to be displayed
        /// </summary>
        [ConfigXMLField("listType")]
        public string ListType { get; set; }
    }
}
