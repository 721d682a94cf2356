/*
 * Wraps a device variable definition and keeps its latest value, along with its unit, formatter
 * and the related variables refreshed with it. Initialize must run after construction to resolve
 * these from the device. UpdateValue stores a new value and queues the variable on the device's
 * notification queue. FireValueChanged raises ValueChanged only when the string forms of the new
 * and old values differ. Text, UnitText, Status and Description give printable views of the value,
 * and the enumeration, fixed and unit subclasses are shown here with the collection and group
 * types.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;
using System.Linq;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines a class that wraps the variable definition and keeps track of the current value.
    /// Values can be accessed synchronous or asynchronously (see IDevice.ReadSync, IDevice.ReadAsync).
    /// </summary>
    public class Variable : IVariable, IDisposable, IPrintable
    {
        public IDevice Device { get; protected set; }

        /// <summary>
        /// Subscribers are kept in a private delegate behind explicit add and remove accessors, so
        /// Close can drop all of them at once.
        /// </summary>
        private ValueChangedDelegate _ValueChanged;
        public event ValueChangedDelegate ValueChanged
        {
            add
            {
                _ValueChanged += value;
            }
            remove
            {
                _ValueChanged -= value;
            }
        }

        public string Name { get; protected set; }
        public object OldValue { get; protected set; }  // for supporting fire value changed events.
        public object Value { get; protected set; }
        public DateTime Updated { get; protected set; }
        public VariableDefinition Definition { get; protected set; }
        public EnumerationDefinition Enumeration { get; protected set; }
        public IVariable Unit { get; protected set; }
        public VariableCollection RefreshVariables { get; protected set; }
        public bool IsExpired { get; protected set; }
        public bool IsCacheable { get; protected set; }
        public IValueFormatter Formatter { get; protected set; }
        public DateTime LastReadTimeStamp { get; protected set; }

        public void Close()
        {
            // clear out the value changed event so that we dont move the OldValue to the Value
            // and lose an event.
            _ValueChanged = null;
        }

        /// <summary>
        /// -1 means not yet known. The UnitCode getter recomputes the code on every read, and
        /// UnitText overwrites it whenever the unit variable has a value.
        /// </summary>
        private int _unitCode = -1;


		/// <summary>
		/// Initializes a new instance of the Variable class.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="device"></param>
        public Variable(string name, IDevice device)
        {
            Name = name;
            Device = device;

            // RefreshVariables starts empty so that it is never null before Initialize runs.
            RefreshVariables = new VariableCollection();
        }

        public virtual void Initialize()
        {
            this.Definition = Device.GetVariableDefinition(Name);
            // With no definition, the unit, formatter and refresh variables all stay null or
            // empty, and the printable members fall back to empty or "Error".
            if (this.Definition == null) return;

            this.IsCacheable = this.Definition.IsCacheable;
            this.IsExpired = this.Definition.IsExpired;

            // Setup unit
            if (!string.IsNullOrEmpty(this.Definition.Unit))
            {
                this.Unit = Device.GetVariable(this.Definition.Unit);
            }

            // Setup formatter
            if (!string.IsNullOrEmpty(Definition.Formatter))
            {
                this.Formatter = Device.GetFormatter(Definition.Formatter);
            }

            // children items that need to be refreshed with the unit.
            // Setup ref values
            if (this.Definition.Children == null) return;

            // Only a child whose runtime type is exactly RelationalVariableCollectionDefinition is
            // taken, because subclasses fail the GetType comparison. Only the first such child is
            // used.
            RelationalVariableCollectionDefinition varCollection = this.Definition.Children.FirstOrDefault(c => c.GetType().Equals(typeof(RelationalVariableCollectionDefinition))) as RelationalVariableCollectionDefinition;

            if (varCollection == null || varCollection.Children == null) return;

            foreach (ElementDefinition definition in varCollection.Children.OfType<ElementDefinition>())
            {
                if (definition == null) continue;

                // process the children, setting up the ref variables for each
                // create an IVariable for each of these and store in the collection.
                IVariable refVariable =  this.Device.GetVariable(definition.Name);
                // Refresh variables are keyed by name, so a second child with the same name makes
                // Add throw ArgumentException.
                this.RefreshVariables.Add(refVariable);
            }
        }

        public void UpdateValue(object value)
        {
            OldValue = Value;
            Value = value;
            // Updated is stamped on every call, even when the value is unchanged.
            Updated = DateTime.Now;
            // This is a reference comparison: passing the same object, or null twice, stops here,
            // but a newly boxed equal number goes on and is queued.
            if (OldValue == Value) return;

            // LastReadTimeStamp advances only on calls that get past the reference check.
            LastReadTimeStamp = DateTime.Now;

            if (Device == null || Device.PublishChangeNotificationQueue == null) return;

            // queue for later processing which will cause value changed notification to occur.
            Device.PublishChangeNotificationQueue.Enqueue(this);
        }

        public void FireValueChanged()
        {
            // fire the value changed event if client has subscribed
            if (_ValueChanged == null) return;

            var valueString = Value == null ? string.Empty : Value.ToString();
            var oldValueString = OldValue == null ? string.Empty : OldValue.ToString();
            // if they are equal then we don't want to reset the value as we will lose the OldValue
            if (valueString.Equals(oldValueString)) return;

            this._ValueChanged(this, new ValueChangedEventArgs(Value, OldValue));
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="valueResult">The value result.</param>
        public void UpdateValue(ItemValueResult valueResult)
        {
            // Only the value is taken; the result's status code is not checked.
            UpdateValue(valueResult.Value);
        }

        #region IPrintable Implementation

        public bool IsPrintable => true;

        public string Title
        {
            get
            {
                if (Definition == null)
                {
                    return string.Empty;
                }
                return Definition.Label;
            }

            // The setter writes straight to the definition's label, so Definition must be set
            // first.
            set => Definition.Label = value;
        }

        /// <summary>
        /// This is the full label used in most printing.
        /// </summary>
        public string Text
        {
            get
            {
                string txt = string.Empty;
                // if the value is a not a number use it directly
                if (Value != null && Definition != null)
                {
                    // For an enumeration definition, the value is matched to an enumeration entry
                    // and that entry's label is translated. With no enumeration or no matching
                    // entry, the plain value string is used.
                    if (Definition is EnumVariableDefinition)
                    {
                        EnumerationDefinition enumerationDefinition = Device.GetEnumeration(Definition.Enum);
                        if (enumerationDefinition != null)
                        {
                            var item = enumerationDefinition.GetItemMatchingValue(Value.ToString());
                            if (item != null)
                            {
                                txt = Device.ResourceProvider.GetString(item.Label);
                                return txt;
                            }
                        }
                    }
                    txt = Value.ToString();
                }
                return txt;
            }
        }

        public string UnitText
        {
            get
            {
                if (Definition == null || string.IsNullOrEmpty(Definition.Unit))
                {
                    return string.Empty;
                }

                // Fixed units return their translated definition value. Other units read the
                // current unit variable, and return an empty string when that variable has no
                // value yet.
                VariableDefinition unitDefinition = Device.GetVariableDefinition(Definition.Unit);
                if (unitDefinition != null)
                {
                    // if it is a fixed unit we can just return the unit text
                    if (unitDefinition is FixedUnitVariableDefinition)
                    {
                        string txt = Device.ResourceProvider.GetString(unitDefinition.Value);
                        return txt;
                    }

                    IVariable unitVariable = Device.GetOrCreateVariable(unitDefinition.Name);
                    if (unitVariable != null && unitVariable.Value != null)
                    {

                        // Refreshes the cached unit code on every call. Convert.ToInt32 accepts a
                        // numeric string such as "32" and throws FormatException for non-numeric
                        // text.
                        UnitCode = Convert.ToInt32(unitVariable.Value);

                        // Check for Special Unit for whatever value is found.
                        if (unitVariable.Value.ToString() == "255" ||
                            unitVariable.Value.ToString() == "253")
                        {
                            // For codes 255 and 253, the special unit variable's value is shown as
                            // it is. When that value is still null, the getter ends with an empty
                            // string, because the configured text is used only in the else branch.
                            IVariable specialUnitVariable = Device.GetOrCreateVariable(unitDefinition.SpecialUnit);
                            if (specialUnitVariable.Value != null)
                            {
                                string spUnit = specialUnitVariable.Value.ToString();
                                return specialUnitVariable.Value.ToString();
                            }
                        }
                        else
                        {
                            // return the configured text.
                            var unitText = Device.FDADeviceConfiguration.GetUnitText(Name, this.UnitCode);
                            var displayedText = Device.ResourceProvider.GetString(unitText);
                            return displayedText;
                        }
                    }
                }
                return string.Empty;
            }
        }

        public string Status
        {
            get
            {
                // return the value if it is good
                if (Value == null)
                {
                    // Only a null value counts as "error"; any value gives "ok".
                    return "error";
                }

                return "ok";
            }
        }

        /// <summary>
        /// This is the full description of the variable including units point and numbers.
        /// </summary>
        public string Description
        {
            get
            {
                if (Definition == null)
                {
                    return "Error";
                }

                return Device.ResourceProvider.GetString(Definition.Description);
            }
        }

        #endregion

        /// <summary>
        /// Returns the numeric value of the variable name as defined in the enumeration for the special unit defintion.
        /// </summary>
        public int UnitCode
        {
            // Keeps the last code other than -1. A result of -1 from GetUnitCode, when there is
            // no unit, a fixed unit or an unread unit variable, returns the last known code.
            get
            {
                int unitCode = GetUnitCode();
                if (unitCode != -1)
                {
                    _unitCode = unitCode;
                }

                return _unitCode;
            }

            private set => _unitCode = value;
        }

        public string UnitDescription
        {
            get
            {
                // Definition is dereferenced without a check, so this property needs Initialize to
                // have found a definition.
                VariableDefinition unitDefinition = Device.GetVariableDefinition(Definition.Unit);
                if (unitDefinition != null)
                {
                    string resStr = Device.ResourceProvider.GetString(unitDefinition.Description);
                    return resStr;
                }

                return "";
            }
        }

        private int GetUnitCode()
        {
            int unitCode = -1;

            // find the unit variable
            if (!string.IsNullOrEmpty(Definition.Unit))
            {
                VariableDefinition unitDefinition = Device.GetVariableDefinition(Definition.Unit);
                // Fixed units have no code, so they keep the -1 result.
                if (unitDefinition != null && !(unitDefinition is FixedUnitVariableDefinition))
                {
                    IVariable unitVariable = Device.GetOrCreateVariable(unitDefinition.Name);
                    if (unitVariable != null && unitVariable.Value != null)
                    {
                        unitCode = Convert.ToInt32(unitVariable.Value);
                    }
                }
            }

            return unitCode;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the specified disposable.
        /// </summary>
        /// <param name="disposable">if set to <c>true</c> [disposable].</param>
        protected virtual void Dispose(bool disposable)
        {
            // Each owned reference is disposed and then set to null, so a second Dispose call
            // skips it.
            if (disposable)
            {
                if (Definition != null)
                {
                    Definition.Dispose();
                    Definition = null;
                }

                if (Enumeration != null)
                {
                    Enumeration.Dispose();
                    Enumeration = null;
                }

                if (Unit != null)
                {
                    Unit.Dispose();
                    Unit = null;
                }

                if (RefreshVariables != null)
                {
                    RefreshVariables.Dispose();
                    RefreshVariables = null;
                }

                if (Formatter != null)
                {
                    Formatter.Dispose();
                    Formatter = null;
                }
            }
        }
    }

    public class EnumVariable : Variable
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumVariable"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="device">The device.</param>
        public EnumVariable(string name, IDevice device)
            : base(name, device)
        {
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // With no definition, Enumeration stays null.
            if (Definition != null && !string.IsNullOrEmpty(Definition.Enum))
            {
                // The enumeration is resolved once, at initialization, and kept in Enumeration.
                Enumeration = Device.GetEnumeration(Definition.Enum);
            }
        }
	}

    public class FixedVariable : Variable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedVariable"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="device">The device.</param>
        public FixedVariable(string name, IDevice device)
            : base(name, device)
        {
        }
    }

    /// <summary>
	/// Defines a concrete implementation of IUnitVariable
	/// </summary>
	public class UnitVariable : EnumVariable
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="UnitVariable"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
        /// <param name="device">The device.</param>
        public UnitVariable(string name, IDevice device)
            : base(name, device)
		{
		}
	}

	/// <summary>
	/// A name-keyed collection of variables that disposes its members when it is itself disposed.
	/// </summary>
	public class VariableCollection : KeyedCollection<string, IVariable>, IDisposable
	{
		/// <param name="item"></param>
		/// <returns></returns>
		protected override string GetKeyForItem(IVariable item)
		{
			return item.Name;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <param name="disposable"></param>
		protected virtual void Dispose(bool disposable)
		{
			// Every contained variable is disposed before the underlying list is cleared.
			if (disposable && Items != null)
			{
				var enumerator = GetEnumerator();
				if (enumerator != null)
				{
					while (enumerator.MoveNext())
					{
						var variable = enumerator.Current as IVariable;
						if (variable != null)
						{
							variable.Dispose();
						}
					}
				}

				Clear();
			}
		}
	}

	/// <summary>
	/// Contains metadata about a given device's variable grouping
	/// </summary>
	public class VariableGroup
	{
        /// <summary>
        /// Holds the group's members, keyed by variable name.
        /// </summary>
        protected VariableCollection _VariableCollection;

		/// <summary>
		/// Gets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableGroup"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
        public VariableGroup(string name)
		{
			Name = name;

			_VariableCollection = new VariableCollection();
		}

		/// <param name="variable"></param>
		public void Add(IVariable variable)
		{
			// Adding a variable whose name is already present does nothing, so the variable that
			// was added first stays in the group.
			if (!_VariableCollection.Contains(variable.Name))
			{
				_VariableCollection.Add(variable);
			}
		}

		/// <param name="itemName"></param>
		public void Remove(string itemName)
		{
			// Removing a name that is not present does nothing.
			if (_VariableCollection.Contains(itemName))
			{
				_VariableCollection.Remove(itemName);
			}
		}
	}

	/// <summary>
	/// Represents a collection of variable group objects
	/// </summary>
	public class VariableGroupCollection : KeyedCollection<string, VariableGroup>
	{
		/// <param name="item"></param>
		/// <returns></returns>
		protected override string GetKeyForItem(VariableGroup item)
		{
			// Groups are keyed by Name, so two groups with the same name cannot both be added.
			return item.Name;
		}
	}
}
