/*
 * Holds the settings of one configured element as plain properties, each tagged with
 * ConfigXMLField so that SmartParserSection can map an XML attribute with exactly that name onto
 * it by reflection, converting int and bool values on the way. Most setters in this file store the
 * value and then raise PropertyChanged with the property's name, but Formatter and Height do not.
 * CommandDefinition adds a write delay. ElementTypeDefinition adds the CLR type that
 * CreateElementDefinition instantiates for a tag or typeof key, so entries of that kind must be in
 * place before elements that name them are parsed.
 */
using System;
using System.ComponentModel;
using SOLRELIO.Configuration;
using DPI.Util;


namespace SOLRELIO.Configuration
{
    /// <summary>
    /// Serializable, so the fields declared in this class, with their initial values, are part of
    /// an element's serialized state.
    /// </summary>
    [Serializable]
    public class ElementDefinition : ConfigurationElement
    {
     
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate into a local before testing it, so a handler removed on another
        /// thread between the test and the call cannot make the call a null invocation. With no
        /// subscribers it does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, e);
            }
        }
        
        /// <summary>
        /// These are the values kept when the XML omits an attribute: empty strings rather than
        /// null for these strings, Height -1, both spans 1, and gauge display and search switched
        /// on. Backing fields declared further down without an initializer start as null, false or
        /// 0.
        /// </summary>
        private string _Description = string.Empty;
        /// <summary>
        /// Protected so that derived definitions can set the height directly, but doing so bypasses
        /// the setter and leaves IsHeightMentioned false.
        /// </summary>
        protected int _Height = -1;
        private string _OnValueChange = string.Empty;
        private int _ColumnSpan = 1;
        private int _RowSpan = 1;
        private string _AlternateValue = string.Empty;
        private bool _GaugeDisplay = true;
        private string _Gaugeformat = string.Empty;
        private bool _IsSearch = true;
        
        /// <summary>
        /// Parameterless. All state comes from the field initializers until SmartParserSection
        /// assigns attribute values through the properties.
        /// </summary>
        public ElementDefinition()
        {
            
        }
        
        [ConfigXMLField("description")]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                this._Description = value;
                this.OnPropertyChanged("Description");
            }
        }

        private string _Access;

        /// <summary>
        /// Stored as the raw attribute text, with no check against any set of allowed values.
        /// </summary>
        [ConfigXMLField("access")]
        public string Access
        {
            get
            {
                return this._Access;
            }
            set
            {
                this._Access = value;
                this.OnPropertyChanged("Access");
            }
        }

        private string _DataType;

        /// <summary>
        /// Virtual so derived definitions can change how the data type is stored or read. Formatter
        /// falls back to the backing field, not to this property, so an override does not change
        /// that fallback.
        /// </summary>
        [ConfigXMLField("dataType")]
        public virtual string DataType
        {
            get
            {
                return this._DataType;
            }
            set
            {
                this._DataType = value;
                this.OnPropertyChanged("DataType");
            }
        }

        private string _Source;

        [ConfigXMLField("source")]
        public string Source
        {
            get
            {
                return this._Source;
            }
            set
            {
                this._Source = value;
                this.OnPropertyChanged("Source");
            }
        }

        private string _Type;

        [ConfigXMLField("type")]
        public string Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
                this.OnPropertyChanged("Type");
            }
        }

        private string _Formatter;

        [ConfigXMLField("formatter")]
        public string Formatter
        {
            get
            {
                // A null or empty formatter falls back to the data type. With dataType="float" and
                // no formatter attribute, Formatter returns "float".
                if (!string.IsNullOrEmpty(this._Formatter))
                {
                    return this._Formatter;
                }
                else
                {
                    return this._DataType;
                }
            }
            // Unlike the other setters, this raises no PropertyChanged, so listeners are not told
            // of a formatter change.
            set
            {
                this._Formatter = value;
            }
        }

        private string _Formatstring;

        [ConfigXMLField("formatString")]
        public string FormatString
        {
            get
            {
                return this._Formatstring;
            }
            set
            {
                this._Formatstring = value;
                this.OnPropertyChanged("FormatString");
            }
        }

        private string _Cache;

        [ConfigXMLField("cache")]
        public string Cache
        {
            get
            {
                return this._Cache;
            }
            set
            {
                this._Cache = value;
                this.OnPropertyChanged("Cache");
            }
        }

        private string _Value;

        /// <summary>
        /// Raw string from the value attribute; unlike AlternateValue, it starts as null rather
        /// than empty.
        /// </summary>
        [ConfigXMLField("value")]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
                this.OnPropertyChanged("Value");
            }
        }

        private string _SpecialUnit;

        [ConfigXMLField("specialUnit")]
        public string SpecialUnit
        {
            get
            {
                return this._SpecialUnit;
            }
            set
            {
                this._SpecialUnit = value;
                this.OnPropertyChanged("SpecialUnit");
            }
        }

        private bool _IsIndexed;

        /// <summary>
        /// Filled through Convert.ToBoolean, which accepts only true or false in any letter case.
        /// </summary>
        [ConfigXMLField("isIndexed")]
        public bool IsIndexed
        {
            get
            {
                return this._IsIndexed;
            }
            set
            {
                this._IsIndexed = value;
                this.OnPropertyChanged("IsIndexed");
            }
        }

        private string _IndexType;

        [ConfigXMLField("indexType")]
        public string IndexType
        {
            get
            {
                return this._IndexType;
            }
            set
            {
                this._IndexType = value;
                this.OnPropertyChanged("IndexType");
            }
        }

        [ConfigXMLField("height")]
        public int Height
        {
            get
            {
                return this._Height;
            }
            // Any assignment, even of -1, marks the height as mentioned, which lets callers tell
            // an explicit height from the -1 default. No PropertyChanged is raised.
            set
            {
                IsHeightMentioned = true;
                this._Height = value;
            }
        }


        /// <summary>
        /// Only the Height setter sets this to true, and nothing in this class clears it again.
        /// </summary>
        public bool IsHeightMentioned { get; set; }
        private bool _IsColoringNeed;

        [ConfigXMLField("isColoringNeed")]
        public bool IsColoringNeed
        {
            get
            {
                return this._IsColoringNeed;
            }
            set
            {
                this._IsColoringNeed = value;
                this.OnPropertyChanged("IsColoringNeed");
            }
        }

        /// <summary>
        /// The four index bounds arrive through Convert.ToInt32 and stay 0 when their attribute is
        /// absent. No ordering between a minimum and its maximum is enforced here.
        /// </summary>
        private int _RowMinIndex;

        [ConfigXMLField("rowMinIndex")]
        public int RowMinIndex
        {
            get
            {
                return this._RowMinIndex;
            }
            set
            {
                this._RowMinIndex = value;
                this.OnPropertyChanged("RowMinIndex");
            }
        }

        private int _RowMaxIndex;

        [ConfigXMLField("rowMaxIndex")]
        public int RowMaxIndex
        {
            get
            {
                return this._RowMaxIndex;
            }
            set
            {
                this._RowMaxIndex = value;
                this.OnPropertyChanged("RowMaxIndex");
            }
        }

        private int _ColMinIndex;

        [ConfigXMLField("colMinIndex")]
        public int ColMinIndex
        {
            get
            {
                return this._ColMinIndex;
            }
            set
            {
                this._ColMinIndex = value;
                this.OnPropertyChanged("ColMinIndex");
            }
        }

        private int _ColMaxIndex;

        [ConfigXMLField("colMaxIndex")]
        public int ColMaxIndex
        {
            get
            {
                return this._ColMaxIndex;
            }
            set
            {
                this._ColMaxIndex = value;
                this.OnPropertyChanged("ColMaxIndex");
            }
        }

        private string _RowIndexVariable;

        [ConfigXMLField("rowIndexVariable")]
        public string RowIndexVariable
        {
            get
            {
                return this._RowIndexVariable;
            }
            set
            {
                this._RowIndexVariable = value;
                this.OnPropertyChanged("RowIndexVariable");
            }
        }

        private string _ColIndexVariable;

        [ConfigXMLField("colIndexVariable")]
        public string ColIndexVariable
        {
            get
            {
                return this._ColIndexVariable;
            }
            set
            {
                this._ColIndexVariable = value;
                this.OnPropertyChanged("ColIndexVariable");
            }
        }

        [ConfigXMLField("onValueChange")]
        public string OnValueChange
        {
            get
            {
                return this._OnValueChange;
            }
            set
            {
                this._OnValueChange = value;
                this.OnPropertyChanged("OnValueChange");
            }
        }

        private string _IndexItemName;

        [ConfigXMLField("indexItemName")]
        public string IndexItemName
        {
            get
            {
                return this._IndexItemName;
            }
            set
            {
                this._IndexItemName = value;
                this.OnPropertyChanged("IndexItemName");
            }
        }

        /// <summary>
        /// Any integer the XML gives, including 0 or a negative, is stored unchanged.
        /// </summary>
        [ConfigXMLField("columnSpan")]
        public int ColumnSpan
        {
            get
            {
                return this._ColumnSpan;
            }
            set
            {
                this._ColumnSpan = value;
                this.OnPropertyChanged("ColumnSpan");
            }
        }

        [ConfigXMLField("rowSpan")]
        public int RowSpan
        {
            get
            {
                return this._RowSpan;
            }
            set
            {
                this._RowSpan = value;
                this.OnPropertyChanged("RowSpan");
            }
        }

        private string _LicensedIf;

        [ConfigXMLField("licensedIf")]
        public string LicensedIf
        {
            get
            {
                return this._LicensedIf;
            }
            set
            {
                this._LicensedIf = value;
                this.OnPropertyChanged("LicensedIf");
            }
        }

        [ConfigXMLField("alternateValue")]
        public string AlternateValue
        {
            get
            {
                return this._AlternateValue;
            }
            set
            {
                this._AlternateValue = value;
                this.OnPropertyChanged("AlternateValue");
            }
        }

        /// <summary>
        /// The XML attribute is CanGaugeDisplay with a capital C, unlike the other names. Matching
        /// is an exact string comparison, so canGaugeDisplay would be ignored.
        /// </summary>
        [ConfigXMLField("CanGaugeDisplay")]
        public bool GaugeDisplay
        {
            get
            {
                return this._GaugeDisplay;
            }
            set
            {
                this._GaugeDisplay = value;
                this.OnPropertyChanged("GaugeDisplay");
            }
        }

        [ConfigXMLField("gaugeformat")]
        public string GaugeFormat
        {
            get
            {
                return this._Gaugeformat;
            }
            set
            {
                this._Gaugeformat = value;
                this.OnPropertyChanged("GaugeFormat");
            }
        }

        private bool _IsAvoidNaN = false;

        [ConfigXMLField("avoidNaN")]
        public bool IsAvoidNaN
        {
            get
            {
                return this._IsAvoidNaN;
            }
            set
            {
                this._IsAvoidNaN = value;
                this.OnPropertyChanged("IsAvoidNaN");
            }
        }

        [ConfigXMLField("isSearch")]
        public bool IsSearch
        {
            get
            {
                return this._IsSearch;
            }
            set
            {
                this._IsSearch = value;
                this.OnPropertyChanged("IsSearch");
            }
        }

        private string _valueContainterType;

        /// <summary>
        /// The attribute and property keep the spelling valueContainterType, and the XML must use
        /// exactly that spelling for the value to be picked up.
        /// </summary>
        [ConfigXMLField("valueContainterType")]
        public string ValueContainterType
        {
            get
            {
                return this._valueContainterType;
            }
            set
            {
                this._valueContainterType = value;
                this.OnPropertyChanged("ValueContainterType");
            }
        }

        private string _BackColor;

        /// <summary>
        /// Kept as raw text; nothing in this class turns it into a color.
        /// </summary>
        [ConfigXMLField("backColor")]
        public string BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
                this.OnPropertyChanged("BackColor");
            }
        }
    }
    
    /// <summary>
    /// This class specifies the command definitions for adding to configuration.xml file.
    /// This class contains the extra properties that inherits the element definition class.
    /// This properties are specific to the command definition.
    /// </summary>
    [Serializable]
    public class CommandDefinition : ElementDefinition
    {
        /// <summary>
        /// Protected so that derived command types can read or set the delay without raising
        /// PropertyChanged. From XML it arrives as an int through the writeDelay attribute.
        /// </summary>
        protected int _WriteDelay;
        /// <summary>
        /// get and set functionality for WriteDelay
        /// </summary>
        [ConfigXMLField("writeDelay")]
        public int WriteDelay
        {
            get 
            {
                return this._WriteDelay; 
            }
            set 
            { 
                this._WriteDelay = value;
                this.OnPropertyChanged("WriteDelay");
            }
        }
    }
    
    [Serializable]
    public class ElementTypeDefinition : ElementDefinition
    {
        /// <summary>
        /// Carries no ConfigXMLField, so ExtractElementDefinition never fills it from an XML
        /// attribute. It has to be assigned elsewhere before CreateElementDefinition can use the
        /// entry, because that method throws when it is null.
        /// </summary>
        public System.Type TargetType { get; set; }
    }
}
