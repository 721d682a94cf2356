/*
 * Abstract base for configuration sections: each one is a named configuration element that keeps
 * the owning configuration and parses its own XML in Process.
 */
using System;
using System.Linq;
using DPI.Util;
using InversionOfControl;


namespace SOLRELIO.Configuration
{
    /// <summary>
    /// This class implements the parsing of the xml files. It reads teh xml file from teh reader and converts the xml config file into memory storable form 
    /// in form of objects for different tags defined in teh config.xml file.It parses through all tags like element,command,typedefinition,gourp.
    /// </summary>
    public abstract class Section : ConfigurationElement, ISection
    {
        /// <summary>
        /// NonSerialized keeps the configuration reference out of any serialized form of a section.
        /// </summary>
        [NonSerialized()]
        protected IConfiguration _Configuration;

        public abstract void Process(ConfigXmlReader reader);
       
        #region Constructor
        protected Section(string name, IConfiguration configuration)
            : base(name)
        {
            this._Configuration = configuration;
        }
        #endregion
    }
}
