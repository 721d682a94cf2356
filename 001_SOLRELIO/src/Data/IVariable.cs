using System;
using SOLRELIO.Core;
using SOLRELIO.Network;
using SOLRELIO.Localization;

namespace SOLRELIO.Data {
    /// <summary>
    /// The IPrintable interface
    /// </summary>
    public interface IPrintable
    {
        bool IsPrintable{ get;}
        string Title { get; set; }
        string Text { get; }
        string Status { get; }
        string Description { get; }
        int UnitCode { get; }
        string UnitText { get; }
        string UnitDescription { get; }
    }

    /// <summary>
    /// The IVariable interface.
    /// </summary>
    public interface IVariable : IDisposable {
        string Name { get; }
        object Value { get; }
        DateTime Updated { get; }
        /// <summary>
        /// An event to be fired when the value of a variable changes.
        /// </summary>
        event ValueChangedDelegate ValueChanged;
        IDevice Device { get; }
        IVariable Unit { get; }
        VariableCollection RefreshVariables { get; }
        bool IsExpired { get; }
        bool IsCacheable { get; }
        IValueFormatter Formatter { get; }
        DateTime LastReadTimeStamp { get; }
        void Initialize();
        void UpdateValue(object value);
        void UpdateValue(ItemValueResult valueResult);
        /// <summary>
        /// A method to call to fire the ValueChanged event.
        /// </summary>
        void FireValueChanged();

        /// <summary>
        /// Disposal of this object.
        /// </summary>
        void Close();
    }
}
