/*
 * Declares a tree of plain definition classes holding settings for controls, layouts, widgets and
 * register items, with each public setting tagged by a ConfigXMLField key string.
 * ControlDefinition is the shared base. Its constructor fills the defaults, and the constructor of
 * each class derived from it runs afterwards and overrides only a few values, such as TypeOf,
 * ShowUnit or Name. Behavior is limited to getters and setters: DataItem and Action fall back to
 * Name, Top is clamped, Width, LabelWidth and Checked record that they were assigned, and the item
 * definitions compute bit sizes. Several subclasses redeclare a base property name with a new
 * property, so the value you see depends on the static type of the reference. Each class is marked
 * [Serializable].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Field initializers run before any constructor body. So _Width and _LabelWidth start at -1,
    /// _left at 5 and _top at 20, without passing through the Top setter or touching
    /// IsWidthMentioned.
    /// </summary>
    [Serializable]
    public class ControlDefinition : ElementDefinition
    {
        #region variable declaration
        private int _maxwidth;
        private int _maxLength;
        private string _DataItem;
        private bool _autoWrite;
        private string _groupName;
        private bool _isImageRadioButton;
        private string _Action;
        /// <summary>
        /// These fields are protected so subclass constructors, such as GroupBoxLayoutDefinition
        /// and GridControlDefinition, can write them directly. Doing so skips the Top clamp and
        /// leaves IsWidthMentioned false.
        /// </summary>
        protected int _Width = -1;
        protected int _LabelWidth = -1;
        protected String bf = String.Empty;
        protected int _left = 5;
        protected int _top = 20;
        private String _halign = String.Empty;
        private String _valign = String.Empty;
        private bool _Enabled = true;
        private string _BindableItemName = String.Empty;
        /// <summary>
        /// Interval is kept as a string, defaults to "1" and is returned unparsed.
        /// </summary>
        private string _Interval = "1";

        #endregion variables

        #region methods for setting default values for properties

        /// <summary>
        /// This runs before the body of every derived constructor, so these values are the baseline
        /// that subclasses override. IsWidthMentioned is cleared here after the field initializers
        /// have run, and Enabled is assigned through its setter even though _Enabled already starts
        /// true.
        /// </summary>
        public ControlDefinition()
        {
            IsHeightMentioned = false;
            IsWidthMentioned = false;
            Enabled = true;
            Visible = true;
            LazyLoad = false;
            Prepend = 0;
            Span = 1;
            Append = 0;
            IsLast = false;
            NoTitle = false;
            DefaultUnit = string.Empty;
            // DataItem is set to empty, so until a non-empty value is assigned its getter returns
            // Name, which the last line of this constructor makes "Layout".
            DataItem = String.Empty;
            UnitItem = String.Empty;
            LabelItem = String.Empty;
            Enumeration = string.Empty;
            EnableIf = string.Empty;
            VisibleIf = string.Empty;
            ShowUnit = false;
            Dock = "None";
            IsDockFill = false;
            Bold = false;
            PrefixLabel = string.Empty;
            Delimiter = String.Empty;
            this.Scroll = false;
            // Name is set last. DataItem and Action read Name only when they are read, so a later
            // rename, such as ViewDefinition's "View", also changes what those two getters return
            // while they are unset.
            this.Name = "Layout";
        }
        #endregion properties

        #region properties

        [ConfigXMLField("maxwidth")]
        public int MaxWidth
        {
            get { return _maxwidth; }
            set { _maxwidth = value; }
        }
        [ConfigXMLField("maxLength")]
        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; }
        }
        [ConfigXMLField("tabIndent")]
        public int TabIndent { get; set; }

        [ConfigXMLField("noTitle")]
        public bool NoTitle { get; set; }

        [ConfigXMLField("toolTip")]
        public string ToolTip { get; set; }

        [ConfigXMLField("textAlignment")]
        public string TextAlignment { get; set; }

        [ConfigXMLField("verticalAlignment")]
        public string VerticalAlignment { get; set; }

        [ConfigXMLField("horizontalAlignment")]
        public string HorizontalAlignment { get; set; }

        [ConfigXMLField("scroll")]
        public bool Scroll { get; set; }

        [ConfigXMLField("navigationEvent")]
        public bool NavigationEvent { get; set; }

        [ConfigXMLField("navigationWidget")]
        public string NavigationWidget { get; set; }

        /// <summary>
        /// Falls back to Name whenever the stored value is null or empty. With Name "Layout" and
        /// nothing assigned it returns "Layout"; after DataItem = "Pressure" it returns "Pressure".
        /// Assigning an empty string brings the fallback back.
        /// </summary>
        [ConfigXMLField("dataItem")]
        public string DataItem
        {
            set { _DataItem = value; }
            get
            {
                if (!string.IsNullOrEmpty(_DataItem))
                {
                    return _DataItem;
                }
                return Name;
            }
        }
        [ConfigXMLField("italic")]
        public bool Italic { get; set; }

        [ConfigXMLField("underline")]
        public bool Underline { get; set; }

        [ConfigXMLField("bold")]
        public bool Bold { get; set; }

        [ConfigXMLField("isDynamic")]
        public bool IsDynamic { get; set; }

        [ConfigXMLField("showUnit")]
        public bool ShowUnit { get; set; }

        [ConfigXMLField("enumeration")]
        public string Enumeration { get; set; }

        [ConfigXMLField("unitItem")]
        public string UnitItem { get; set; }

        [ConfigXMLField("labelItem")]
        public string LabelItem { get; set; }

        [ConfigXMLField("defaultUnit")]
        public string DefaultUnit { get; set; }

        [ConfigXMLField("prefixLabel")]
        public string PrefixLabel { get; set; }
    
        [ConfigXMLField("Delimiter")]
        public string Delimiter { get; set; }

        /// <summary>
        /// Any assignment, including -1 or 0, sets IsWidthMentioned, so that flag records that a
        /// width was supplied, not what the width is.
        /// </summary>
        [ConfigXMLField("width")]
        public int Width
        {
            get { return _Width; }
            set 
            { 
                IsWidthMentioned = true;
                _Width = value;
            }
        }

        /// <summary>
        /// Shares IsWidthMentioned with Width, so setting only a label width also marks the width
        /// as mentioned.
        /// </summary>
        [ConfigXMLField("labelwidth")]
        public int LabelWidth
        {
            get { return _LabelWidth; }
            set 
            { 
                IsWidthMentioned = true;
                _LabelWidth = value;
            }
        }
        /// <summary>
        /// Backed by the protected field bf, which defaults to an empty string. CheckBoxDefinition
        /// declares its own Margin that does not use bf.
        /// </summary>
        [ConfigXMLField("margin")]
        public string Margin
        {
            get { return bf; }
            set { bf = value; }
        }

        [ConfigXMLField("left")]
        public     int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Values below 20 are raised to 20: Top = 5 stores 20, Top = 35 stores 35, and negative
        /// values become 20. The floor applies only through this setter; subclasses that write _top
        /// directly can store 0.
        /// </summary>
        [ConfigXMLField("top")]
        public     int Top
        {
            get { return _top; }
            set 
            {
                if (value < 20)
                {
                    _top = 20;
                }
                else
                {
                    _top = value;
                }
            }
        }

        /// <summary>
        /// Halign and Valign have their own backing fields and are independent of
        /// HorizontalAlignment, VerticalAlignment and TextAlignment; nothing here copies values
        /// between them.
        /// </summary>
        [ConfigXMLField("halign")]
        public string Halign
        {
            get { return _halign; }
            set { _halign = value; }
        }

        [ConfigXMLField("valign")]
        public string Valign
        {
            get { return _valign; }
            set { _valign = value; }
        }

        /// <summary>
        /// Has no ConfigXMLField key. It is set only by the Width and LabelWidth setters and
        /// cleared in the constructor.
        /// </summary>
        public bool IsWidthMentioned { get; set; }

        [ConfigXMLField("enabled")]
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        [ConfigXMLField("visible")]
        public bool Visible { get; set; }

        [ConfigXMLField("enableIf")]
        public string EnableIf { get; set; }

        [ConfigXMLField("visibleIf")]
        public string VisibleIf { get; set; }

        [ConfigXMLField("isDockFill")]
        public bool IsDockFill { get; set; }

        [ConfigXMLField("dock")]
        public string Dock { get; set; }

        [ConfigXMLField("lazyLoad")]
        public bool LazyLoad { get; set; }

        /// <summary>
        /// Span defaults to 1, while Prepend and Append default to 0 in the constructor; no range
        /// is enforced on any of them.
        /// </summary>
        [ConfigXMLField("span")]
        public int Span { get; set; }

        [ConfigXMLField("prepend")]
        public int Prepend { get; set; }

        [ConfigXMLField("append")]
        public int Append { get; set; }

        [ConfigXMLField("isLast")]
        public bool IsLast { get; set; }

        /// <summary>
        /// Backed by _BindableItemName, which starts as an empty string rather than null.
        /// </summary>
        [ConfigXMLField("bindableItemName")]
        public string BinadableItemName { get { return _BindableItemName; } set { _BindableItemName = value; } }

        [ConfigXMLField("row")]
        public int Row { get; set; }

        [ConfigXMLField("column")]
        public int Column { get; set; }

        [ConfigXMLField("autoWrite")]
        public bool AutoWrite { get { return _autoWrite; } set { _autoWrite = value; } }

        [ConfigXMLField("groupName")]
        public string GroupName { get { return _groupName; } set { _groupName = value; } }

        [ConfigXMLField("background")]
        public string Background { get; set; }

        [ConfigXMLField("foreground")]
        public string Foreground { get; set; }

        [ConfigXMLField("isImageRadioButton")]
        public bool IsImageRadioButton { get { return _isImageRadioButton; } set { _isImageRadioButton = value; } }

        [ConfigXMLField("minimum")]
        public string Minimum { get; set; }

        [ConfigXMLField("maximum")]
        public string Maximum { get; set; }

        [ConfigXMLField("interval")]
        public string Interval { get { return _Interval; } set { _Interval = value; } }

        /// <summary>
        /// Returns Name only while _Action is null; unlike DataItem, an empty string is returned as
        /// it is. ButtonDefinition repeats this logic in its own Action property with separate
        /// storage.
        /// </summary>
        [ConfigXMLField("action")]
        public string Action { get { if (_Action == null) { return this.Name; } else { return _Action; } } set { _Action = value; } }

        [ConfigXMLField("actionType")]
        public string ActionType { get; set; }

        [ConfigXMLField("alertMessage")]
        public string AlertMessage { get; set; }

        [ConfigXMLField("preCondition")]
        public string PreCondition { get; set; }
        #endregion properties


    }


    /// <summary>
    /// Derives from WidgetDefinition, so it receives the widget defaults on top of the
    /// ControlDefinition ones.
    /// </summary>
    [Serializable]
    public class GraphControlDefinition : WidgetDefinition
    {

    }

    /// <summary>
    /// The empty subclasses here add no members and keep every ControlDefinition default; they
    /// differ only by their type.
    /// </summary>
    [Serializable]
    public class SpaceControlDefinition : ControlDefinition
    {

    }
    [Serializable]
    public class ChartItemDefinition : ControlDefinition
    {

    }

    [Serializable]
    public class ContainerDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class DependentItemDefinition : ControlDefinition
    {
        #region methods
        public DependentItemDefinition()
            : base()
        {
            // The assignment runs after the ControlDefinition constructor has finished, so it
            // replaces any value set earlier in the chain.
            TypeOf = "DependentItem";
        }
        #endregion methods
    }

    [Serializable]
    public class LayoutDefinition : ContainerDefinition
    {
    }

    [Serializable]
    public class PropertyGridDefinition : LayoutDefinition
    {
    }

    [Serializable]
    public class ViewDefinition : LayoutDefinition
    {
        public ViewDefinition()
        {
            // Renaming to "View" makes DataItem and Action fall back to "View". This is also the
            // same string that WidgetDefinition.View passes to GetElement.
            Name = "View";
        }
    }

    [Serializable]
    public class GridDefinition : LayoutDefinition
    {
        #region properties
        /// <summary>
        /// No default is set, so ColumnCount is 0 until assigned.
        /// </summary>
        [ConfigXMLField("columnCount")]
        public int ColumnCount { get; set; }
        #endregion properties
    }

    [Serializable]
    public class StackLayoutDefinition : LayoutDefinition
    {
        #region methods
        public StackLayoutDefinition()
            : base()
        {
            // These assignments go to the Orientation and alignment properties declared in this
            // class, not to the ControlDefinition properties of the same names, which stay null.
            this.Orientation = "Vertical";
            VerticalAlignment = "Top";
            HorizontalAlignment = "Left";
        }
        #endregion methods
        #region properties
        [ConfigXMLField("orientation")]
        public String Orientation { get; set; }

        /// <summary>
        /// These declarations hide ControlDefinition.VerticalAlignment and HorizontalAlignment. A
        /// reference typed as ControlDefinition reads the base properties, which are separate
        /// storage.
        /// </summary>
        [ConfigXMLField("verticalAlignment")]
        public String VerticalAlignment { get; set; }

        [ConfigXMLField("horizontalAlignment")]
        public String HorizontalAlignment { get; set; }
        #endregion properties
    }

    [Serializable]
    public class WrapLayoutDefinition : LayoutDefinition
    {
        #region methods
        public WrapLayoutDefinition()
            : base()
        {
            // Uses the same defaults as StackLayoutDefinition, again applied to this class's own
            // redeclared properties.
            Orientation = "Vertical";
            VerticalAlignment = "Top";
            HorizontalAlignment = "Left";
        }
        #endregion methods
        #region properties
        [ConfigXMLField("orientation")]
        public String Orientation { get; set; }

        [ConfigXMLField("verticalAlignment")]
        public String VerticalAlignment { get; set; }

        [ConfigXMLField("horizontalAlignment")]
        public String HorizontalAlignment { get; set; }
        #endregion properties
    }

    [Serializable]
    public class GroupLayoutDefinition : LayoutDefinition
    {
        #region methods
        public GroupLayoutDefinition()
            : base()
        {
            TypeOf = "GroupLayout";
        }
        #endregion methods
    }

    [Serializable]
    public class BorderLayoutDefinition : LayoutDefinition
    {
        #region methods
        public BorderLayoutDefinition()
            : base()
        {
            // TypeOf is "DPIBorder" here, so code that switches on TypeOf sees that value and not
            // a name taken from the class.
            TypeOf = "DPIBorder";
        }
        #endregion methods
    }

    [Serializable]
    public class GroupControlDefinition : LayoutDefinition
    {
        #region methods
        public GroupControlDefinition()
            : base()
        {
            // UnitLabel starts as an empty string rather than null.
            UnitLabel = String.Empty;

        }
        #endregion methods
        #region properties
        [ConfigXMLField("unitLabel")]
        public string UnitLabel { get; set; }
        #endregion properties
    }

    [Serializable]
    public class DockLayoutDefinition : LayoutDefinition
    {
        #region properties
        [ConfigXMLField("isLastChildFill")]
        public bool IsLastChildFill { get; set; }
        #endregion properties
        #region methods
        /// <summary>
        /// There is no explicit base() call, yet C# still runs the ControlDefinition constructor
        /// first; IsLastChildFill then defaults to true.
        /// </summary>
        public DockLayoutDefinition()
        {
            IsLastChildFill = true;
        }
        #endregion methods
    }

    [Serializable]
    public class GaugeDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class SwitchDefinition : ControlDefinition
    {
        #region methods
        public SwitchDefinition()
            : base()
        {
            // Template is not set and stays null.
            IsFixedLabel = false;
        }
        #endregion methods
        #region properties
        [ConfigXMLField("template")]
        public string Template { get; set; }

        [ConfigXMLField("fixedLabel")]
        public bool IsFixedLabel { get; set; }
        #endregion properties
    }

    [Serializable]
    public class SwitchOptionDefinition : ElementDefinition
    {
    }
    

    [Serializable]
    public class WidgetDefinition : ContainerDefinition
    {
        #region methods
        /// <summary>
        /// Runs after the ControlDefinition constructor, so Name is still "Layout" unless a
        /// subclass changes it. LoadOnStartup and CanClose are not assigned and remain false, and
        /// WidgetType and CloseDescription remain null.
        /// </summary>
        public WidgetDefinition()
            : base()
        {
            this.CanSubscribe = true;
            this.IsReadAsync = true;
            this.IsWriteAsync = true;
            this.UpdateInterval = 0;
            this.CanSave = true;
            this.SyncDataOnLoad = true;
            this.LoadAckAll = false;
            this.Source = "Device";
            this.CanPrint = false;
            this.Target = "ContentHolderWidget";
            this.IncludeStandardOperations = true;
            this.ContextMenu = String.Empty;
            this.IsSearch = true;
            this.ShowHeader = true;
            this.ShowHelp = false;
            this.IsShowHelpOpen = false;
            this.PopupClose = false;
            // Value is given the string "0", while UpdateInterval above is the integer 0.
            this.Value = "0";
            this.IsModalDialog = false;
            this.Style = false;
        }
        #endregion methods
        #region properties
        [ConfigXMLField("target")]
        public string Target { get; set; }

        /// <summary>
        /// Style is a bool here. ButtonDefinition has an unrelated string Style, and the two
        /// classes sit on separate branches of the hierarchy.
        /// </summary>
        [ConfigXMLField("style")]
        public bool Style { get; set; }

        [ConfigXMLField("showHelp")]
        public bool ShowHelp { get; set; }

        [ConfigXMLField("isShowHelpOpen")]
        public bool IsShowHelpOpen { get; set; }

        [ConfigXMLField("showHeader")]
        public bool ShowHeader { get; set; }

        [ConfigXMLField("popupClose")]
        public bool PopupClose { get; set; }

        [ConfigXMLField("contextMenu")]
        public string ContextMenu { get; set; }

        [ConfigXMLField("loadAckAll")]
        public bool LoadAckAll { get; set; }

        [ConfigXMLField("isSearch")]
        public bool IsSearch { get; set; }
        
        [ConfigXMLField("loadOnStartup")]
        public bool LoadOnStartup { get; set; }

        [ConfigXMLField("standardOperations")]
        public bool IncludeStandardOperations { get; set; }

        [ConfigXMLField("canSubscribe")]
        public bool CanSubscribe { get; set; }
        
        [ConfigXMLField("canPrint")]
        public bool CanPrint { get; set; }
        
        [ConfigXMLField("canClose")]
        public bool CanClose { get; set; }
        
        [ConfigXMLField("canSave")]
        public bool CanSave { get; set; }
        
        [ConfigXMLField("isReadAsync")]
        public bool IsReadAsync { get; set; }
        
        [ConfigXMLField("isWriteAsync")]
        public bool IsWriteAsync { get; set; }

        /// <summary>
        /// An int that defaults to 0 from the constructor; no unit or range is enforced here.
        /// </summary>
        [ConfigXMLField("updateInterval")]
        public int UpdateInterval { get; set; }

        [ConfigXMLField("syncDataOnLoad")]
        public bool SyncDataOnLoad { get; set; }

        [ConfigXMLField("widgetType")]
        public string WidgetType { get; set; }
        [ConfigXMLField("isModalDialog")]
        public bool IsModalDialog { get; set; }

        [ConfigXMLField("closeDescription")]
        public string CloseDescription { get; set; }
        #endregion properties
        #region element getters
        /// <summary>
        /// Returns whatever GetElement gives for the key "View". The as cast yields null when that
        /// result is null or not a ViewDefinition, so callers need a null check.
        /// </summary>
        public ViewDefinition View
        {
            get
            {
                return GetElement("View") as ViewDefinition;
            }
        }

        #endregion 
    }

    [Serializable]
    public class WizardWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class WidgetSetDefinition : ElementDefinition
    {
    }

    [Serializable]
    public class UIDefinition : LayoutDefinition
    {
        #region methods
        public UIDefinition()
            : base()
        {
            // The name "UI" is the same key that WizardPageDefinition.UI passes to GetElement.
            this.Name = "UI";
        }
        #endregion methods
    }

    [Serializable]
    public class WizardPageDefinition : WidgetDefinition
    {
        #region element getters
        /// <summary>
        /// The as cast yields null when GetElement returns null or a type other than UIDefinition.
        /// </summary>
        public UIDefinition UI
        {
            get
            {
                return GetElement("UI") as UIDefinition;
            }
        }
        #endregion element getters
        #region properties
        [ConfigXMLField("successDescription")]
        public string SuccessDescription { get; set; }

        [ConfigXMLField("failedDescription")]
        public string FailedDescription { get; set; }
        #endregion properties
   
    }

    [Serializable]
    public class DateDefinition : ControlDefinition
    {
        #region methods
        public DateDefinition()
        {
            // Sets TypeOf without an explicit base() call; the ControlDefinition defaults are
            // still applied first.
            TypeOf = "Date";
        }
        #endregion methods
    }
    [Serializable]
    public class LabelWithValueDefinition : ControlDefinition
    {
        #region methods
        public LabelWithValueDefinition()
        {
            // LabelWithValueDefinition, TextDefinition, ValueTextDefinition and WaveTextDefinition
            // all set TypeOf to "Text", so TypeOf alone cannot tell them apart.
            TypeOf = "Text";
        }
        #endregion methods
    }

    [Serializable]
    public class TextDefinition : ControlDefinition
    {
        #region methods
        public TextDefinition()
        {
            TypeOf = "Text";
        }
        #endregion methods
    }

    [Serializable]
    public class ValueTextDefinition : ControlDefinition
    {
        #region methods
        public ValueTextDefinition()
        {
            TypeOf = "Text";
        }
        #endregion methods
    }

    [Serializable]
    public class TextUnitDefinition : ControlDefinition
    {
        #region methods
        public TextUnitDefinition()
        {
            // Overrides the ShowUnit default of false set by ControlDefinition.
            ShowUnit = true;
            TypeOf = "TextUnit";
        }
        #endregion methods
    }

    [Serializable]
    public class WaveControlDefinition : ControlDefinition
    {
    }



    [Serializable]
    public class AreaChartControlDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class WaveLabelDefinition : WaveControlDefinition
    {
        #region methods
        public WaveLabelDefinition()
        {
            // ShowUnit true is also inherited by GradientWaveLabelDefinition, which adds nothing
            // of its own.
            this.ShowUnit = true;
        }
        #endregion
    }

    [Serializable]
    public class GradientWaveLabelDefinition : WaveLabelDefinition
    {
    }

    [Serializable]
    public class WaveDateDefinition : WaveControlDefinition
    {
        #region methods
        public WaveDateDefinition()
        {
            ShowUnit = true;
            TypeOf = "WaveDate";
        }
        #endregion methods
    }

    [Serializable]
    public class WaveTextDefinition : WaveControlDefinition
    {
        #region methods
        public WaveTextDefinition()
        {
            TypeOf = "Text";
            ShowUnit = true;
        }
        #endregion methods
    }

    [Serializable]
    public class WaveSelectDefinition : WaveControlDefinition
    {
        #region methods
        public WaveSelectDefinition()
        {
            this.TypeOf = "WaveSelect";
        }
        #endregion methods
    }

    [Serializable]
    public class WaveListDefinition : WaveControlDefinition
    {
    }

    [Serializable]
    public class PVWaveTextDefinition : WaveControlDefinition
    {
        #region methods
        public PVWaveTextDefinition()
        {
            // Only ShowUnit is changed; TypeOf is left as earlier constructors in the chain set
            // it.
            ShowUnit = true;
        }
        #endregion methods
    }

    [Serializable]
    public class CheckControlDefinition : ControlDefinition
    {
        #region variables
        private bool _checked;
        /// <summary>
        /// This public field is set to true by any assignment to Checked, including Checked =
        /// false, so it records that a value was supplied; nothing here resets it.
        /// </summary>
        public bool isChecked;
        #endregion variables
        #region properties
        [ConfigXMLField("checked")]
        public bool Checked
        {
            set
            {
                _checked = value;
                isChecked = true;
            }
            get
            {
                return _checked;
            }
        }
        #endregion properties
    }

    [Serializable]
    public class BitItemDefinition : ElementDefinition
    {
        #region properties
        [ConfigXMLField("index")]
        public int Index { get; set; }

        [ConfigXMLField("length")]
        public int Length { get; set; }

        [ConfigXMLField("register")]
        public string Register { get; set; }

        /// <summary>
        /// Holds any object and has no ConfigXMLField key.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// The base size is Length itself, and subclasses scale it. For Length 2 this gives 2,
        /// ByteItemDefinition gives 16 and IntItemDefinition gives 32.
        /// </summary>
        public virtual int Size
        {
            get { return Length; }
        }
        #endregion properties
    }
    [Serializable]
    public class StateItemDefinition : ElementDefinition
    {
        #region properties
        [ConfigXMLField("enumValue")]
        public int EnumValue { get; set; }
        #endregion properties
    }

    [Serializable]
    public class ByteItemDefinition : BitItemDefinition
    {
        #region properties
        public override int Size
        {
            // Multiplies Length by 8 in int arithmetic, so a Length above 268,435,455 exceeds the
            // int range.
            get { return this.Length * 8; }
        }
        #endregion properties
    }

    [Serializable]
    public class IntItemDefinition : BitItemDefinition
    {
        #region properties
        public override int Size
        {
            // Multiplies Length by 16; for example, Length 3 gives 48.
            get { return this.Length * 16; }
        }
        #endregion properties
    }

    [Serializable]
    public class WaveRadioButtonDefinition : ControlDefinition
    {
        #region methods
        public WaveRadioButtonDefinition()
        {
            this.TypeOf = "WaveRadioButton";
        }
        #endregion methods
    }
    [Serializable]
    public class LineControlDefinition : ControlDefinition
    {
        public LineControlDefinition()
        {
            // Subclasses that do not set TypeOf themselves, namely GridSpliterDefinition,
            // LineTextDefinition, LineListDefinition and LineListBoxDefinition, keep
            // "LineControl".
            this.TypeOf = "LineControl";
        }
    }

    [Serializable]
    public class LineLabelDefinition : LineControlDefinition
    {
        /// <summary>
        /// Sets ShowUnit and replaces the "LineControl" TypeOf assigned by the base constructor,
        /// which ran first.
        /// </summary>
        public LineLabelDefinition()
        {
            this.ShowUnit = true;
            this.TypeOf = "LineLabel";
        }
    }
    [Serializable]
    public class GridSpliterDefinition : LineControlDefinition
    {
    }

    [Serializable]
    public class LineDateDefinition : LineControlDefinition
    {
        #region methods
        public LineDateDefinition()
        {
            // ShowUnit false matches the ControlDefinition default, and TypeOf replaces
            // "LineControl".
            this.ShowUnit = false;
            this.TypeOf = "LineDate";
        }
        #endregion methods
    }

    [Serializable]
    public class LineTextDefinition : LineControlDefinition
    {
        /// <summary>
        /// TypeOf remains "LineControl" from the base constructor.
        /// </summary>
        public LineTextDefinition()
        {
            this.ShowUnit = true;
        }
    }

    /// <summary>
    /// Derives from SelectDefinition rather than LineControlDefinition, so the
    /// LineControlDefinition constructor never runs for it.
    /// </summary>
    [Serializable]
    public class LineSelectDefinition : SelectDefinition
    {
        #region properties
        [ConfigXMLField("labelMargin")]
        public string LabelMargin { get; set; }

        [ConfigXMLField("fontWeight")]
        public string FontWeight { get; set; }

        /// <summary>
        /// Defaults to false; LabelMargin and FontWeight stay null until assigned.
        /// </summary>
        [ConfigXMLField("isEditable")]
        public bool IsEditable { get; set; }
        #endregion properties
    }

    [Serializable]
    public class LineListDefinition : LineControlDefinition
    {
    }

    [Serializable]
    public class LineListBoxDefinition : LineControlDefinition
    {
    }

    [Serializable]
    public class SelectDefinition : ControlDefinition
    {
    }



    [Serializable]
    public class ListBoxDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class ListDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class LabelDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class GaugeHeaderDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class UnitLineTextDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class CheckBoxDefinition : ControlDefinition
    {
        #region methods
        /// <summary>
        /// The body is empty, but the ControlDefinition constructor still runs first.
        /// </summary>
        public CheckBoxDefinition()
        {
        }
        #endregion methods
        #region properties
        /// <summary>
        /// Hides ControlDefinition.Margin. Values set through a CheckBoxDefinition reference go to
        /// this auto-property and not to bf, and it starts null rather than empty.
        /// </summary>
        [ConfigXMLField("margin")]
        public String Margin { get; set; }
        #endregion properties
    }

    [Serializable]
    public class RadioButtonDefinition : ControlDefinition
    {
        #region variables
        private string _ImageSource;
        #endregion variables
        #region methods
        public RadioButtonDefinition()
        {
        }
        #endregion methods
        #region properties
        /// <summary>
        /// A plain pass-through to _ImageSource, which starts null.
        /// </summary>
        [ConfigXMLField("imageSource")]
        public string ImageSource
        {
            set { _ImageSource = value; }
            get
            {
                return _ImageSource;
            }
        }

        [ConfigXMLField("imageMargin")]
        public string ImageMargin { get; set; }

        [ConfigXMLField("radiobuttonMargin")]
        public string RadiobuttonMargin { get; set; }
        #endregion properties
    }

    [Serializable]
    public class ButtonDefinition : ControlDefinition
    {
        #region variables
        private string _ActionType;
        private string _Action;
        private string _HorizontalAlignment;
        private int _minwidth;
        #endregion variables
        #region methods
        /// <summary>
        /// ActionType defaults to "Event" and HorizontalAlignment to "Stretch", stored in this
        /// class's own fields and not in the ControlDefinition properties of the same names.
        /// </summary>
        public ButtonDefinition() 
        {
            _ActionType = "Event";
            _HorizontalAlignment = "Stretch";
        }
        #endregion methods
        #region properties
        /// <summary>
        /// Hides ControlDefinition.Action with the same null-only fallback to Name but separate
        /// storage, so a value set through one reference type is not seen through the other.
        /// </summary>
        [ConfigXMLField("action")]
        public string Action { get { if (_Action == null) { return this.Name; } else { return _Action; } } set { _Action = value; } }

        [ConfigXMLField("actionType")]
        public string ActionType { get { return _ActionType; } set { _ActionType = value; } }

        [ConfigXMLField("horizontalAlignment")]
        public string HorizontalAlignment { get { return _HorizontalAlignment; } set { _HorizontalAlignment = value; } }

        /// <summary>
        /// Defaults to 0; nothing ties it to MaxWidth.
        /// </summary>
        [ConfigXMLField("minwidth")]
        public int MinWidth
        {
            get { return _minwidth; }
            set { _minwidth = value; }
        }

        [ConfigXMLField("style")]
        public string Style { get; set; }
        #endregion properties
    }

    [Serializable]
    public class StaticTextBlockDefinition : ControlDefinition
    {
        #region variables
        private string _FontWeight;
        private int _FontSize;
        private string _FieldWidth;
        #endregion variables
        #region methods
        /// <summary>
        /// FontWeight starts as "Normal", while FontSize stays 0 until assigned.
        /// </summary>
        public StaticTextBlockDefinition()
        {
            _FontWeight = "Normal";
        }
        #endregion methods
        #region properties
        [ConfigXMLField("fontWeight")]
        public string FontWeight
        {
            get { return _FontWeight; }
            set { _FontWeight = value; }
        }

        [ConfigXMLField("fontSize")]
        public int FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }

        [ConfigXMLField("fieldWidth")]
        public string FieldWidth
        {
            // Returns "600" when the stored value is null, empty or only whitespace. For example,
            // "  " yields "600", while "350" is returned as it is; the value is never parsed.
            get { if (string.IsNullOrWhiteSpace(_FieldWidth)) { return "600"; } else { return _FieldWidth; } }
            set { _FieldWidth = value; }
        }

        [ConfigXMLField("textWrapping")]
        public String TextWrapping { get; set; }
        #endregion properties
    }

    [Serializable]
    public class ImageButtonDefinition : ButtonDefinition
    {
        #region properties

        [ConfigXMLField("imageSource")]
        public String ImageSource { get; set; }
        #endregion properties
    }

    
    [Serializable]
    public class LinkButtonDefinition : ButtonDefinition
    {
        #region methods
        public LinkButtonDefinition()
        {
            // Replaces any TypeOf value set by the base constructors with "LinkButton"; Action and
            // ActionType keep the ButtonDefinition defaults.
            TypeOf = "LinkButton";
        }
        #endregion methods
        #region properties
        [ConfigXMLField("shortCutKey")]
        public string ShortCutKey { get; set; }
        #endregion properties
    }

    [Serializable]
    public class FileOpenControlDefinition : ButtonDefinition
    {
    }

    /// <summary>
    /// Inherits the FontWeight, FontSize and FieldWidth defaults of StaticTextBlockDefinition.
    /// </summary>
    [Serializable]
    public class TimerDefinition : StaticTextBlockDefinition
    {
    }

    [Serializable]
    public class ProgressBarDefinition : ControlDefinition
    {
        #region properties
        /// <summary>
        /// These int Minimum and Maximum hide the string Minimum and Maximum of ControlDefinition,
        /// and Foreground hides the base Foreground. Each pair has separate storage, the ints
        /// default to 0, and no ordering between them is checked.
        /// </summary>
        [ConfigXMLField("minimum")]
        public int Minimum { get; set; }

        [ConfigXMLField("maximum")]
        public int Maximum { get; set; }

        [ConfigXMLField("foreground")]
        public string Foreground { get; set; }
        #endregion properties
    }

    [Serializable]
    public class ImageDefinition : ControlDefinition
    {
        #region methods
        public ImageDefinition()
        {
            // Sets NavigationEvent to false, which is also the bool default.
            NavigationEvent = false;
        }
        #endregion methods
        #region properties
        [ConfigXMLField("imageSource")]
        public String ImageSource { get; set; }
        #endregion properties
    }

    [Serializable]
    public class ImageStateDefinition : ControlDefinition
    {
        #region methods
        public ImageStateDefinition()
        {
            // DefaultState starts as "Active". Type is assigned "image" and is a different member
            // from TypeOf.
            DefaultState = "Active";
            this.Type = "image";
        }
        #endregion methods
        #region properties
        [ConfigXMLField("defaultState")]
        public string DefaultState { get; set; }
        #endregion properties
    }

    [Serializable]
    public class PDQControlDefinition : ControlDefinition
    {
    }

    [Serializable]
    public class WaveTextBoxDefinition : WaveControlDefinition
    {
        #region methods
        public WaveTextBoxDefinition()
        {
            ShowUnit = true;
        }
        #endregion methods
        #region variables
        /// <summary>
        /// The field initializer runs before the constructor, so IncludeUnit starts true alongside
        /// ShowUnit true.
        /// </summary>
        private bool _includeUnit = true;
        #endregion variables
        #region properties
        [ConfigXMLField("includeUnit")]
        public bool IncludeUnit
        {
            set { _includeUnit = value; }
            get { return _includeUnit; }
        }
        #endregion properties
    }

    [Serializable]
    public class GridLayoutDefinition : ContainerDefinition
    {
    }

    [Serializable]
    public class GroupBoxLayoutDefinition : ContainerDefinition
    {
        #region methods
        /// <summary>
        /// Writes the protected fields directly. _Width becomes 1000 without setting
        /// IsWidthMentioned, and _top becomes 0, below the floor of 20 that the Top setter applies.
        /// _Height comes from ElementDefinition.
        /// </summary>
        public GroupBoxLayoutDefinition() 
        {
            _Height = 200;
            _Width = 1000;
            _left = 0;
            _top = 0;
        }
        #endregion methods
    }

    [Serializable]
    public class RowDefinition : ElementDefinition
    {
        #region variables
        string _enableIf = string.Empty;
        #endregion variables
        #region methods
        /// <summary>
        /// Derives from ElementDefinition directly, so none of the ControlDefinition defaults
        /// apply; only _Height is set, to 500.
        /// </summary>
        public RowDefinition()
        {
            _Height = 500;
        }
        #endregion methods
        #region properties
        /// <summary>
        /// Builds a new list on every read from the ColumnDefinition entries of Children, keeping
        /// their order and skipping other child types. Adding to the returned list does not change
        /// Children, and when there are no column children the list is empty.
        /// </summary>
        public List<ColumnDefinition> Columns
        {
            get
            {
                List<ColumnDefinition> temp = new List<ColumnDefinition>();
                foreach (ColumnDefinition rowDefinition in Children.OfType<ColumnDefinition>())
                {
                    temp.Add(rowDefinition);
                }

                return temp;
            }
        }
        /// <summary>
        /// Separate from ControlDefinition.EnableIf; it starts as an empty string.
        /// </summary>
        [ConfigXMLField("enableIf")]
        public string EnableIf
        {
            get
            {

                return _enableIf;
            }
            set
            {
                _enableIf = value;
            }
        }
        #endregion properties
    }

    [Serializable]
    public class ColumnDefinition : ElementDefinition
    {
        #region properties
        [ConfigXMLField("width")]
        public int Width { get; set; }
        #endregion properties
        #region methods
        /// <summary>
        /// Width defaults to 800, and unlike ControlDefinition.Width its setter tracks nothing.
        /// </summary>
        public ColumnDefinition() 
        {
            Width = 800;
        }
        #endregion methods
    }

    /// <summary>
    /// These WidgetDefinition subclasses add nothing and take all the widget defaults.
    /// </summary>
    [Serializable]
    public class AlertWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class DTMAlertWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class WidgetMenuDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class TrendWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class SearchOptionDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class CompareTrendsWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class UploadDownloadWidgetDefinition : WidgetDefinition
    {
    }

    [Serializable]
    public class DDCWidgetDefinition : WidgetDefinition
    {
        #region methods
        public DDCWidgetDefinition()
        {
        }
        #endregion methods
    }

    [Serializable]
    public class GridControlDefinition : ControlDefinition
    {
        #region methods
        /// <summary>
        /// Makes the same direct field writes as GroupBoxLayoutDefinition, except that _Width is
        /// 800; _top 0 bypasses the Top floor, and IsWidthMentioned stays false.
        /// </summary>
        public GridControlDefinition()
        {
            _Height = 200;
            _Width = 800;
            _left = 0;
            _top = 0;
        }
        #endregion methods
    }
}
