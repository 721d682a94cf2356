/*
 * TypeDefinition turns its type text into a runtime Type through TypeLoader on every read of
 * ObjectType, with no caching here. ConfigXMLFieldAttribute names the XML attribute that a
 * property is filled from.
 */
using System;
using DPI.Util;

namespace SOLRELIO.Configuration
{
    /// <summary>
    /// definitions fpr loading the datatypes at runtime
    /// </summary>
    [Serializable]
    public class TypeDefinition : ElementDefinition
    {
        public Type ObjectType
        {
            get
            {
                return TypeLoader.LoadType(this.Type);
            }
        }
    }

    /// <summary>
    /// This class specifies the attributes for the xml file according to the  section.This is used in the parser section to find out the attributes by name in a section 
    /// and convert them to the objects that can be stored in the memory
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigXMLFieldAttribute : Attribute
    {
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// The name is compared with XML attribute names exactly, letter case included.
        /// </summary>
        public ConfigXMLFieldAttribute(string name)
        {
            _Name = name;
        }
    }

}
