using System;
using System.Linq;
using DPI.Util;

namespace SOLRELIO.Configuration
{
	/// <summary>
	/// The config XML element that stores data as collection read from file
	/// </summary>
	[Serializable]
	public class ConfigurationElement : IConfigurationElement
	{
		/// <summary>
		/// The Dirty flag for the child element
		/// </summary>
		[NonSerialized]
	    private bool _ReadCollectionDirty = false;

		/// <summary>
		/// The read only child element to avoid modifications to the child element
		/// </summary>
		[NonSerialized]
		private ReadOnlyObservableConfigurationElementCollection _ReadOnlyCollection;

		/// <summary>
		/// The child cofiguration elements
		/// </summary>
		private ConfigurationElementCollection _Children;


		/// <summary>
		/// The parent configuration element
		/// </summary>
		[NonSerialized]
		private IConfigurationElement _Parent;

		private bool _IsDefault;

		/// <summary>
		/// Name of the configuration element
		/// </summary>
		[ConfigXMLField("name")]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Include configuration element if this attribute is true
		/// </summary>
		[ConfigXMLField("includeIf")]
		public string IncludeIf
		{
			get;
			set;
		}

		/// <summary>
		/// Launch the application as application under test if this attribute is true.
		/// </summary>
		[ConfigXMLField("launchModeIf")]
		public string LaunchModeIf
		{
			get;
			set;
		}

		/// <summary>
		/// Launch the application with the priviliges
		/// </summary>
		[ConfigXMLField("privilegeIf")]
		public string PrivilegeIf
		{
			get;
			set;
		}
		/// <summary>
		/// The child Configuration elements
		/// </summary>
		public ReadOnlyObservableConfigurationElementCollection Children
		{
			get{ return GetChildren();}
		}

		/// <summary>
		/// the parent  configuration element of this element
		/// </summary>
		public IConfigurationElement Parent
		{
			get { return _Parent; }

		    set { _Parent = value; }
		}

		/// <summary>
		/// The depth of this element in the configuration tree
		/// </summary>
		public int Depth { get; set; }

		/// <summary>
		/// The type to load for the type of the element
		/// </summary>
		[ConfigXMLField("typeof")]
		public string TypeOf
		{
			get;
			set;
		}

		/// <summary>
		/// Insert this element to the Parent configuration element tree before the element with name
		/// </summary>
		[ConfigXMLField("insertBefore")]
		public string InsertBefore
		{
			get; set;
		}

		/// <summary>
		/// Insert this element to the Parent configuration element tree afer the element with name
		/// </summary>
		[ConfigXMLField("insertAfter")]
		public string InsertAfter { get; set; }

		/// <summary>
		/// Insert this element as the first item in the parent element
		/// </summary>
		[ConfigXMLField("insertAtBeginning")]
		public bool InsertAtBeginning { get; set; }

		/// <summary>
		/// Insert this element as the last item in the parent element
		/// </summary>
		[ConfigXMLField("insertAtEnd")]
		public bool InsertAtEnd { get; set; }

		/// <summary>
		/// Use the element index attribute to insert element  
		/// </summary>
		[ConfigXMLField("orderByIndex")]
		public bool OrderByIndex { get; set; }

		/// <summary>
		/// Index of the element, If Element is to be inserted before a particula element
		/// </summary>
		[ConfigXMLField("elementIndex")]
		public int ElementIndex { get; set; }


		[ConfigXMLField("label")]
		public string Label { get; set; }

		[ConfigXMLField("isDefault")]
		public bool IsDefault
		{
			get{return _IsDefault;}
			set { _IsDefault = value; }
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public ConfigurationElement()
		{
			InsertAfter = string.Empty;    
			InsertBefore = string.Empty;  
			InsertAtBeginning = false;    
			InsertAtEnd = false;            
			OrderByIndex = false;   
			ElementIndex = -1;
            _Children = new ConfigurationElementCollection();
		}

		public ConfigurationElement(string elementName):this()
		{
			Guard.StringNotNullOrEmpty(elementName,"elementName");

			Name = elementName;
			OrderByIndex = false;
			ElementIndex = -1;
		}
		
		/// <summary>
		/// Remove element specified on the positon
		/// </summary>
		/// <param name="position"></param>
		public void RemoveElement(int position)
		{
			_Children.RemoveAt(position);
            _ReadCollectionDirty = true;
		}

        /// <summary>
        /// Get the child elements as a read only collection.
        /// </summary>
        /// <returns></returns>
		public virtual ReadOnlyObservableConfigurationElementCollection GetChildren()
		{
		    if (!OrderByIndex)
		    {
		        if (_ReadCollectionDirty || _ReadOnlyCollection == null)
		        {
		            _ReadOnlyCollection = ReadOnlyObservableConfigurationElementCollection.ToReadOnlyCollection(_Children);
		            _ReadCollectionDirty = false;
		        }
		        return _ReadOnlyCollection;
            }
			return GetOrderedChildrenCollection();
		}

		/// <summary>
		/// Get the child elements ordered by the element index. 
		/// </summary>
		/// <returns></returns>
		protected virtual ReadOnlyObservableConfigurationElementCollection GetOrderedChildrenCollection()
		{
			var childItems = from item in _Children
									orderby item.ElementIndex
									select item;
			var tempChildren = new ConfigurationElementCollection();
			foreach(var item in childItems)
			{
				tempChildren.Add(item);
			}
			return ReadOnlyObservableConfigurationElementCollection.ToReadOnlyCollection(tempChildren);
		}


        /// <summary>
        /// Get an element from the list
        /// </summary>
        /// <param name="elementName"></param>
		public IConfigurationElement GetElement(string elementName)
		{
			Guard.StringNotNullOrEmpty(elementName, "elementName");
			IConfigurationElement configElement = null;
			if(_Children != null && _Children.Contains(elementName))
				configElement = _Children[elementName];
			return configElement;
		}

		public bool ContainsElement(string elementName)
		{
			Guard.StringNotNullOrEmpty(elementName, "elementName");

			return _Children.Contains(elementName);
		}

		public void RemoveElement(string elementName)
		{
			Guard.StringNotNullOrEmpty(elementName, "elementName");

			if(ContainsElement(elementName))
			{
				IConfigurationElement childConfigElment = _Children[elementName];
				RemoveElement(childConfigElment);
			}
		}

		public void RemoveElement(IConfigurationElement configElement)
		{
			Guard.ArgumentNotNull(configElement,"configurationElement");
			if(ContainsElement(configElement.Name))
			{
				_Children.Remove(configElement.Name);
			    _ReadCollectionDirty = true;
            }
		}

        /// <summary>
        /// Get the count of the child elements
        /// </summary>
        /// <returns></returns>
        public int GetElementCount()
        {
            return this._Children.Count;
        }

        /// <summary>
        /// Add an element to the list.
        /// </summary>
        /// <param name="configElement"></param>
		public void AddElement(IConfigurationElement configElement)
		{
			Guard.ArgumentNotNull(configElement,"configurationElement");
            this._ReadCollectionDirty = true;

			if (_Children.Contains(configElement.Name))
			{
				var oldConfigElement = _Children[configElement.Name];
				RemoveElement(configElement);
				if(configElement is ConfigurationElement && oldConfigElement is ConfigurationElement)
				{
					var newConfigElement = configElement as ConfigurationElement;
					var configElementCollection = oldConfigElement as ConfigurationElement;
					newConfigElement._Children = configElementCollection._Children;
				}
			}
			_Children.Add(configElement);


		}


      
        /// <summary>
        /// Insert an element to the specified position in the collection
        /// </summary>
        /// <param name="index">index of the element. starts with 0</param>
        /// <param name="configElement">Configuration element to be inserted</param>
		public void InsertElement(int index,IConfigurationElement configElement)
		{
		    this._ReadCollectionDirty = true;
		    this._Children.Insert(index,configElement);
		}


		public override string ToString()
		{
			return Name;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (Name == null) return false;

			var configElement = obj as ConfigurationElement;
		    if (configElement == null) return false;

		    return Name.Equals((obj as ConfigurationElement).Name);
		}

		public virtual void Initialize()
		{

		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (_Children != null)
				{	_Children.Dispose();
					_Children = null;
				}

				if (_ReadOnlyCollection != null)
				{
					_ReadOnlyCollection.Dispose();
					_ReadOnlyCollection = null;
				}
			}
		}
	}
}
