/*
 * Reads a section of type definitions into a tree of ElementTypeDefinition entries. Process
 * registers the section with its configuration and records the reader's depth. ProcessDataItems
 * then walks every node of the fragment and turns each add element marked typeof="type" into a
 * definition. It fills the definition's attribute-mapped properties from the XML, loads its target
 * type, and hangs it under the nearest earlier entry with a smaller depth, so XML nesting becomes
 * parent-child links.
 */
using System;
using System.Reflection;
using DPI.Util;

namespace SOLRELIO.Configuration
{
    public class ConfigurationElementTypeSection : Section
    {


        public ConfigurationElementTypeSection(string name, IConfiguration configuration)
            : base(name, configuration)
        {

        }

        /// <summary>
        /// process an element of type define in the element of type type.
        /// </summary>
        /// <param name="parentConfigElement"></param>
        /// <param name="configXmlReader"></param>
        private void ProcessDataItems(IConfigurationElement parentConfigElement, ConfigXmlReader configXmlReader)
        {
            Guard.ArgumentNotNull(parentConfigElement, "parentConfigElement");
            Guard.ArgumentNotNull(configXmlReader, "configXmlReader");

            while (configXmlReader.Read())
            {
                if (configXmlReader.IsStartElement() && configXmlReader.Name == "add")
                {
                    var typeOf = configXmlReader.GetAttribute("typeof");
                    ElementTypeDefinition configElementTypeDefinition = null;

                    // Any other typeof value, or none, skips the add element.
                    if (typeOf == "type")
                        configElementTypeDefinition = new ElementTypeDefinition();
                    if (configElementTypeDefinition != null)
                    {
                        configElementTypeDefinition.Parent = parentConfigElement;
                        
                        Type configTypeDefnType = configElementTypeDefinition.GetType();
                        foreach (PropertyInfo propInfo in configTypeDefnType.GetProperties())
                        {
                            // Only properties marked with ConfigXMLField are filled, each from the
                            // attribute named in the first such marker; missing or empty
                            // attributes leave the property as constructed.
                            var MyAttributes = propInfo.GetCustomAttributes(typeof(ConfigXMLFieldAttribute), false);
                            ConfigXMLFieldAttribute[] attrs = MyAttributes as ConfigXMLFieldAttribute[];
                            if (attrs != null && attrs.Length > 0)
                            {
                                var attrName = attrs[0].Name;
                                var attrValue = configXmlReader.GetAttribute(attrName);
                                if(!string.IsNullOrEmpty(attrValue))
                                    propInfo.SetValue(configElementTypeDefinition, attrValue, null);
                            }
                        }
                        // A type that fails to load is logged, and the definition is still added
                        // to the tree.
                        try
                        {
                            configElementTypeDefinition.TargetType = TypeLoader.LoadType(configElementTypeDefinition.Type);
                        }
                        catch(Exception ex)
                        {
                            Log.Error("Error while loading the type "+configElementTypeDefinition.Type,ex);
                        }	
                        configElementTypeDefinition.Depth = configXmlReader.Depth;
                        // Climbs to the closest ancestor shallower than this element. For example,
                        // with the section at depth 0, a first add at depth 1 goes under the
                        // section and a nested add at depth 2 goes under that add. A following
                        // sibling at depth 1 climbs past both back to the section.
                        while(parentConfigElement != null && parentConfigElement.Depth >= configElementTypeDefinition.Depth)
                        {
                            parentConfigElement = parentConfigElement.Parent;
                        }
                        // A same-named entry already under the chosen parent is dropped, so the
                        // later definition replaces it.
                        if (parentConfigElement != null && parentConfigElement.ContainsElement(configElementTypeDefinition.Name))
                        {
                            parentConfigElement.RemoveElement(configElementTypeDefinition.Name);	
                        }
                        if(parentConfigElement!= null && configElementTypeDefinition != null)
                        { 
                            parentConfigElement.AddElement(configElementTypeDefinition);
                            // The new definition becomes the starting point for the next add
                            // element.
                            parentConfigElement = configElementTypeDefinition;
                        }
                    }
                }
            }
        }

        public override void Process(ConfigXmlReader reader)
        {
            Guard.ArgumentNotNull(reader, "configXmlReader");

            if (!_Configuration.HasSection(Name))
                _Configuration.AddSection(this);

            // Taken before the first Read, so the section sits at the fragment's top depth and
            // every add element below it is deeper.
            Depth = reader.Depth;
            ProcessDataItems(this, reader);
        }
    }
}
