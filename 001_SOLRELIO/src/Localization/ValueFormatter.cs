using System;
using SOLRELIO.Network;
using SOLRELIO.Common;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// The IValueFormatter interface
    /// </summary>
    public interface IValueFormatter : IDisposable
    {
	    /// <summary>
        /// Formats the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="formatString">The format string.</param>
        string Format(object value, string formatString);
	
        /// <summary>
        ///  Initialize the formatter.
        /// </summary>
        void Initialize();
        
        /// <summary>
        /// Gets and sets the Device.
        /// </summary>
        IDevice Device { get; set; }
        
        /// <summary>
        /// The Formatter Definition.
        /// </summary>
        FormatterDefinition Definition { get; set; }
    }
	
	
    /// <summary>
    /// The IValueRangeFormatter
    /// </summary>
    public interface IValueRangeFormatter : IValueFormatter, IDisposable
    {
        /// <summary>
        /// Formats the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="formatString">The format string.</param>
        object Format(object value, string formatString);
    }
}
