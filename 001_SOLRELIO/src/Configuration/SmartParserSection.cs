/*
 * Parses one section of configuration XML into a tree of element definitions. Process registers
 * the section with the configuration and hands the reader to Parse. Parse walks every start
 * element, chooses a parent by comparing the XML depth with the Depth recorded on earlier
 * elements, and then adds, refines, removes or inserts from a template. CreateElementDefinition
 * maps a tag name or typeof key to a CLR type through configurationElementTypeSection, and
 * ExtractElementDefinition copies attributes onto the new object through ConfigXMLField properties
 * cached per type. A failure on one element is logged, and parsing moves on to the next node.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using DPI.Util;
using InversionOfControl;


namespace SOLRELIO.Configuration
{
    /// <summary>
    /// This class implements the parsing of the xml files. It reads teh xml file from teh reader and converts the xml config file into memory storable form 
    /// in form of objects for different tags defined in teh config.xml file.It parses through all tags like element,command,typedefinition,gourp.
    /// </summary>
    public class SmartParserSection : Section
    {
        /// <summary>
        /// For each element type, maps an XML attribute name to the property whose ConfigXMLField
        /// carries that name. It is filled lazily and only for names that matched, so an attribute
        /// with no matching property is searched for again every time it appears.
        /// </summary>
        protected Dictionary<Type, Dictionary<string, PropertyInfo>> _TypePropertyDictionary = new Dictionary<Type, Dictionary<string, PropertyInfo>>();
        #region Constructor
        public SmartParserSection(string name, IConfiguration configuration)
            : base(name, configuration)
        {
        }
        #endregion
        #region Public or Protected Functions
        /// <summary>
        /// Builds an empty definition for a key. It looks the key up in
        /// configurationElementTypeSection, requires the entry to be an ElementTypeDefinition with
        /// a TargetType, and resolves that type as an ElementDefinition. The section is looked up
        /// on every call, so it must already be loaded. Every failure is logged and thrown as
        /// ArgumentNullException, which Parse catches per element, so the element being read is not
        /// added.
        /// </summary>
        private IConfigurationElement CreateElementDefinition(string typeOf)
        {
            Guard.StringNotNullOrEmpty(typeOf, "typeOf");
            IConfigurationElement definition = null;
            Section configElementTypeSection = this._Configuration.GetSection("configurationElementTypeSection");
            if (configElementTypeSection == null)
            {
                Log.Error("could not find configurationElementTypeSection section in the configuration file");
                throw new ArgumentNullException("Could not find section for type definition for the " + typeOf + " element ");
            }
            if (!configElementTypeSection.ContainsElement(typeOf))
            {
                Log.Error("Could not find typeof attribute definition for the " + typeOf + " element ");
                throw new ArgumentNullException("Could not find type definition for the " + typeOf + " element ");
            }

            ElementTypeDefinition implementationDefinition = configElementTypeSection.GetElement(typeOf) as ElementTypeDefinition;
            if (implementationDefinition == null)
            {
                Log.Error("Could not find element definition for the " + typeOf + " element ");
                throw new ArgumentNullException("Could not find type definition for the " + typeOf + " element ");
            }

            if (implementationDefinition.TargetType == null)
            {
                Log.Error("Could not find class definition for the " + typeOf + " element ");
                throw new ArgumentNullException("Could not find target type definition for the " + typeOf + " element ");
            }

            try
            {
                // Uses a new container on every call, registered under the fixed key "type", so no
                // registration carries over from one element to the next.
                CompactContainer container = new CompactContainer();
                container.AddComponent("type", implementationDefinition.TargetType);
                definition = container.Resolve<ElementDefinition>("type");
            }
            catch (Exception e)
            {
                Log.Error("Error while create instance for " + typeOf + " element ", e);
                throw new ArgumentNullException("Could not create type definition for the " + implementationDefinition.TargetType);
            }
            return definition;
        }

        /// <summary>
        /// Copies each attribute of the current element onto its matching property. Int properties
        /// go through Convert.ToInt32, bool properties through Convert.ToBoolean, and every other
        /// property receives the raw string. For example, height="40" sets Height to 40 and marks
        /// it as mentioned. Attributes with no matching property are ignored. A conversion failure
        /// throws out of the loop and leaves the remaining attributes unset.
        /// </summary>
        private void ExtractElementDefinition(ConfigXmlReader configXmlReader, IConfigurationElement configurationElement)
        {
            Guard.ArgumentNotNull(configXmlReader, "configXmlReader");
            Guard.ArgumentNotNull(configurationElement, "configurationElement");

            Type typeOfElementDefinition = configurationElement.GetType();

            if (configXmlReader.MoveToFirstAttribute())
            {
                do
                {
                    if (!this._TypePropertyDictionary.ContainsKey(typeOfElementDefinition))
                    {
                        this._TypePropertyDictionary[typeOfElementDefinition] = new Dictionary<string, PropertyInfo>();
                    }
                    Dictionary<string, PropertyInfo> dictOfProperties = this._TypePropertyDictionary[typeOfElementDefinition];

                    string readerName = configXmlReader.Name;


                    // On a cache miss, scans all public properties and caches the first one whose
                    // first ConfigXMLField name equals the attribute name exactly, letter case
                    // included.
                    if (!dictOfProperties.ContainsKey(readerName))
                    {
                        foreach (System.Reflection.PropertyInfo propertyOfMember in typeOfElementDefinition.GetProperties())
                        {
                            ConfigXMLFieldAttribute[] attributeOfMember = propertyOfMember.GetCustomAttributes(typeof(ConfigXMLFieldAttribute), false) as ConfigXMLFieldAttribute[];
                            if (attributeOfMember != null && attributeOfMember.Length != 0)
                            {
                                if (readerName == attributeOfMember[0].Name)
                                {
                                    dictOfProperties[readerName] = propertyOfMember;
                                    break;
                                }
                            }
                        }
                    }
                    if (dictOfProperties.ContainsKey(readerName))
                    {
                        PropertyInfo propertyOfMember = dictOfProperties[readerName];
                        if (propertyOfMember != null)
                        {
                            if (propertyOfMember.PropertyType.Equals(typeof(int)))
                            {
                                int value = Convert.ToInt32(configXmlReader.Value);
                                propertyOfMember.SetValue(configurationElement, value, null);
                            }
                            else if (propertyOfMember.PropertyType.Equals(typeof(bool)))
                            {
                                bool val = Convert.ToBoolean(configXmlReader.Value);
                                propertyOfMember.SetValue(configurationElement, val, null);
                            }
                            else
                            {
                                propertyOfMember.SetValue(configurationElement, configXmlReader.Value, null);
                            }
                        }
                    }
                }
                while (configXmlReader.MoveToNextAttribute());

                // Moves the reader from the attribute nodes back to the element itself, so the
                // caller's later Name, Depth and Read calls act on the element again.
                configXmlReader.MoveToElement();
            }


        }

        /// <summary>
        /// Add child element to parent element according to the given tags InsertAtEnd/InsertAtBeginning/InsertAfter/InsertBefore 
        /// </summary>
        /// <param name="parentConfigurationElement"></param>
        /// <param name="configurationElement"></param>
        protected void _AddElementToParent(IConfigurationElement parentConfigurationElement, IConfigurationElement configurationElement)
        {
            // Starts at the current child count, so when the InsertAfter sibling cannot be located
            // in Children the element goes at the end. The flags are checked in a fixed order:
            // beginning, end, after, before, then a plain add. An InsertAfter or InsertBefore that
            // names a child which does not exist falls through to the next rule.
            int addPos = parentConfigurationElement.GetElementCount();
            if (configurationElement.InsertAtBeginning == true)
            {
                parentConfigurationElement.InsertElement(0, configurationElement);
            }
            else if (configurationElement.InsertAtEnd == true)
            {
                parentConfigurationElement.InsertElement(parentConfigurationElement.GetElementCount(), configurationElement);
            }
            else if (string.IsNullOrWhiteSpace(configurationElement.InsertAfter) == false && parentConfigurationElement.ContainsElement(configurationElement.InsertAfter))
            {

                IConfigurationElement afterElement = parentConfigurationElement.GetElement(configurationElement.InsertAfter);
                if (afterElement != null)
                {
                    int insertpos = parentConfigurationElement.Children.IndexOf(afterElement);

                    if (insertpos >= 0)
                    {
                        // After-insertion lands one past the sibling. With children A, B, C and
                        // InsertAfter B, the index is 1 + 1 = 2, giving A, B, new, C.
                        addPos = insertpos + 1;
                    }
                }
                parentConfigurationElement.InsertElement(addPos, configurationElement);
            }
            else if (string.IsNullOrWhiteSpace(configurationElement.InsertBefore) == false && parentConfigurationElement.ContainsElement(configurationElement.InsertBefore))
            {
                IConfigurationElement beforeElement = parentConfigurationElement.GetElement(configurationElement.InsertBefore);
                if (beforeElement != null)
                {
                    int insertpos = parentConfigurationElement.Children.IndexOf(beforeElement);
                    // Before-insertion takes the sibling's own index and pushes the sibling right.
                    // With A, B, C and InsertBefore B, the index is 1, giving A, new, B, C; an
                    // index of -1 becomes 0.
                    addPos = (insertpos <= 0) ? 0 : insertpos;
                }
                parentConfigurationElement.InsertElement(addPos, configurationElement);
            }
            else
            {
                parentConfigurationElement.AddElement(configurationElement);
            }

        }

        /// <summary>
        /// Sets element's Parent and recurses, so every descendant points at its own immediate
        /// parent. It is applied to a template copy so that its nodes refer to the copy's tree
        /// rather than the template's.
        /// </summary>
        protected void AssignParent(IConfigurationElement parent, IConfigurationElement element)
        {
            element.Parent = parent;
            foreach (IConfigurationElement child in element.Children)
            {
                AssignParent(element, child);
            }
        }

        /// <summary>
        /// Clones the template with ObjectCopier, re-points the clone's parent links, and places
        /// the clone using its own insert flags. The template itself is never added to the tree.
        /// </summary>
        protected void InsertFromTemplate(IConfigurationElement parent, ConfigurationElement templateElement)
        {
            ConfigurationElement clonedElement = ObjectCopier.Clone(templateElement);
            AssignParent(parent, clonedElement);
            _AddElementToParent(parent, clonedElement);
        }

        /// <summary>
        /// Reads nodes until the reader is exhausted. The inner catch logs a failure in one element
        /// and continues with the next node. The outer catch only sees failures of Read itself,
        /// such as malformed XML, and ends the section after logging the file, section and line.
        /// </summary>
        private void Parse(IConfigurationElement rootConfigurationElement, ConfigXmlReader configXmlReader)
        {
            Guard.ArgumentNotNull(rootConfigurationElement, "rootConfigurationElement");
            Guard.ArgumentNotNull(configXmlReader, "configXmlReader");

            IConfigurationElement parentConfigurationElement = rootConfigurationElement;
            // Holds the last element added or refined. Insert and remove leave it unchanged, so
            // they never become parents of later tags.
            IConfigurationElement configurationElement = null;
            // Depth of a start tag that failed; deeper start tags are its children and are skipped with it.
            int skippedDepth = -1;
            int elementDepth = -1;
            try
            {
                while (configXmlReader.Read())
                {

                    try
                    {

                        elementDepth = -1;
                        if (configXmlReader.IsStartElement())
                        {
                            elementDepth = configXmlReader.Depth;
                            if (skippedDepth >= 0 && elementDepth > skippedDepth)
                            {
                                continue;
                            }
                            skippedDepth = -1;
                            string targetOfTypes = configXmlReader.GetAttribute("typeof");

                            string name = configXmlReader.GetAttribute("name");

                            // These three tags need a typeof attribute. Without one, the element
                            // is logged with its file and line and then skipped through the inner
                            // catch.
                            if (configXmlReader.Name == "add" || configXmlReader.Name == "refine" || configXmlReader.Name == "remove")
                            {
                                if (string.IsNullOrEmpty(targetOfTypes))
                                {
                                    Log.Error("element " + name + "'s typeof attribute is missing" + String.Format("File : {0} Line {1}", configXmlReader.Filename, configXmlReader.LineNumber));
                                    throw new ArgumentNullException("typeof for the element " + name + " is null");
                                }
                            }
                            // Set the parent element definition to the current element definition
                            // So that the element group is set 
                            if (configurationElement != null)
                            {
                                // The last element is not always the current parent; walk up to the element above the current depth.
                                parentConfigurationElement = configurationElement;
                                // For example, after an element at depth 2, a start tag at depth 3
                                // stops at once and nests under it, while a tag at depth 2 climbs
                                // to that element's parent at depth 1, so the two become siblings.
                                // The section itself carries the depth of its own tag, set in
                                // Process.
                                while (parentConfigurationElement != null && parentConfigurationElement.Depth >= configXmlReader.Depth)
                                {
                                    parentConfigurationElement = parentConfigurationElement.Parent;
                                }
                                // Climbing past the top of the parent chain logs an error and
                                // returns, which ends the parse of this section.
                                if (parentConfigurationElement == null)
                                {
                                    Log.Error("Invalid PArsing or XML file :  parentConfigurationElement");
                                    return;
                                }
                            }

                            switch (configXmlReader.Name)
                            {

                                case "insert":
                                    {
                                        // Insert acts only after at least one element has been
                                        // added or refined in this parse, and only if
                                        // templateSection holds an entry under the name attribute.
                                        // Otherwise it is silently ignored.
                                        ConfigurationElement ext1 = configurationElement as ConfigurationElement;
                                        if (ext1 != null)
                                        {
                                            Section templateSection = this._Configuration.GetSection("templateSection");
                                            if (templateSection != null)
                                            {
                                                ConfigurationElement templateConfigElement = templateSection.GetElement(name) as ConfigurationElement;
                                                if (templateConfigElement != null)
                                                {
                                                    InsertFromTemplate(parentConfigurationElement, templateConfigElement);
                                                }
                                            }
                                        }
                                    }
                                    break;

                                case "add":
                                    {
                                        // For add, the typeof attribute picks the type, and the
                                        // tag name is not recorded as TypeOf.
                                        configurationElement = this.CreateElementDefinition(targetOfTypes);
                                        if (configurationElement == null)
                                        {
                                            break;
                                        }

                                        // Parent and Depth are set before the attributes are read.
                                        // Later start tags compare their depth against this Depth
                                        // when choosing a parent.
                                        configurationElement.Parent = parentConfigurationElement;
                                        configurationElement.Depth = configXmlReader.Depth;
                                        this.ExtractElementDefinition(configXmlReader, configurationElement);

                                        // A duplicate name is only logged at debug level, and the
                                        // element is still added.
                                        if (parentConfigurationElement.ContainsElement(configurationElement.Name))
                                        {
                                            Log.Debug("Element " + name + " is already part of configuration but added again in " + configXmlReader.Filename + " at " + configXmlReader.LineNumber);
                                        }
                                        this._AddElementToParent(parentConfigurationElement, configurationElement);
                                        parentConfigurationElement = configurationElement;
                                        break;
                                    }
                                case "refine":
                                    {
                                        if (parentConfigurationElement != null)
                                        {
                                            // Refine re-applies only the attributes present on the
                                            // tag to the existing element and leaves the others as
                                            // they were. The element keeps the Depth it was given
                                            // when first added.
                                            if (parentConfigurationElement.ContainsElement(name))
                                            {
                                                configurationElement = parentConfigurationElement.GetElement(name);
                                                // The element exists, so its children still go to it when one of its attributes fails.
                                                elementDepth = -1;
                                                this.ExtractElementDefinition(configXmlReader, configurationElement);
                                                parentConfigurationElement = configurationElement;
                                            }
                                            else
                                            {
                                                Log.Debug("Element " + name + " is not defined before but refined in " + configXmlReader.Filename + " at " + configXmlReader.LineNumber);
                                                // A refine of an unknown name creates the element as
                                                // add does, but appends it with AddElement, so the
                                                // InsertAtBeginning, InsertAfter and similar flags
                                                // are not applied here.
                                                configurationElement = this.CreateElementDefinition(targetOfTypes);
                                                configurationElement.Parent = parentConfigurationElement;
                                                configurationElement.Depth = configXmlReader.Depth;
                                                this.ExtractElementDefinition(configXmlReader, configurationElement);

                                                parentConfigurationElement.AddElement(configurationElement);
                                                parentConfigurationElement = configurationElement;
                                            }
                                        }
                                        break;
                                    }

                                case "remove":
                                    {
                                        // Remove deletes a named child of the current parent only
                                        // and does not search deeper. A missing name is only
                                        // logged.
                                        if (parentConfigurationElement != null && parentConfigurationElement.ContainsElement(name))
                                        {
                                            parentConfigurationElement.RemoveElement(name);
                                        }
                                        else
                                        {
                                            Log.Debug("Element " + name + " is not defined before but removed in " + configXmlReader.Filename + " at " + configXmlReader.LineNumber);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Any other tag name is itself the key into
                                        // configurationElementTypeSection, so a tag with no type
                                        // entry fails here and is skipped by the inner catch.
                                        configurationElement = this.CreateElementDefinition(configXmlReader.Name);

                                        configurationElement.Parent = parentConfigurationElement;
                                        configurationElement.Depth = configXmlReader.Depth;
                                        this.ExtractElementDefinition(configXmlReader, configurationElement);

                                        if (parentConfigurationElement.ContainsElement(configurationElement.Name))
                                        {
                                            Log.Debug("Element " + name + " is already part of configuration but added again in " + configXmlReader.Filename + " at " + configXmlReader.LineNumber);
                                        }

                                        this._AddElementToParent(parentConfigurationElement, configurationElement);

                                        ElementDefinition definition = (ElementDefinition)configurationElement;
                                        if (definition != null)
                                        {
                                            // Records the tag name as TypeOf, which only this
                                            // branch does.
                                            definition.TypeOf = configXmlReader.Name;
                                        }

                                        parentConfigurationElement = configurationElement;
                                        break;
                                    }
                            }

                        } 
                    }
                    catch (Exception e)
                    {
                        Log.Error("Error in Reading Config XML:", e);
                        if (elementDepth >= 0)
                        {
                            skippedDepth = elementDepth;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(String.Format("Parsing {0} on section {1} at line {2}", configXmlReader.Filename, this.Name, configXmlReader.LineNumber), e);

            }
        }

        #endregion
        #region Section Members

        /// <summary>
        /// Registers this section with the configuration only when no section of the same name
        /// exists yet. It then stores the reader's depth as the section's own Depth, so the depth
        /// walk in Parse stops at this section, and parses into this instance.
        /// </summary>
        public override void Process(ConfigXmlReader reader)
        {
            Guard.ArgumentNotNull(reader, "configXmlReader");

            if (this._Configuration.HasSection(this.Name) == false)
            {
                Section section = this;
                this._Configuration.AddSection(section);
            }
            try
            {

                this.Depth = reader.Depth;
                reader.Read();
                this.Parse(this, reader);

            }
            catch (Exception e)
            {
                Log.Error("Error while parsing section " + this.Name, e);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Empties each cached property map and then the outer map before passing on to the base
        /// Dispose. Afterwards the cache is null, so the section must not be used to parse again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _TypePropertyDictionary != null)
            {
                var typePropertyEnumerator = _TypePropertyDictionary.GetEnumerator();
                while (typePropertyEnumerator.MoveNext())
                {
                    var propertiesDict = typePropertyEnumerator.Current.Value;
                    if (propertiesDict != null)
                    {
                        var propertyEnumerator = propertiesDict.GetEnumerator();
                        while (propertyEnumerator.MoveNext())
                        {
                            var property = propertyEnumerator.Current.Value;
                            if (property != null)
                            {
                                property = null;
                            }
                        }
                        propertiesDict.Clear();
                        propertiesDict = null;
                    }
                }
                _TypePropertyDictionary.Clear();
                _TypePropertyDictionary = null;

            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
