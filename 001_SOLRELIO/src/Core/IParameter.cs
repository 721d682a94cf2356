namespace SOLRELIO.Core
{
    #region Enums

    /// <summary>
    /// The Read/Write status of a parameter.
    /// </summary>
    public enum IOStatus
    {
        Error,
        Warning,
        Good,
        Edit,
        Onload,
        OnDynamicRead
    }
    #endregion

    /// <summary>
    /// The parameter interface.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// The name of the parameter.
        /// </summary>
        string Name { get; set; }
        
        /// <summary>
        /// The DataType of the parameter.
        /// </summary>
        string DataType { get; set; }
        
        /// <summary>
        /// The length of the parameter.
        /// </summary>
        int Length { get; set; }
        
        /// <summary>
        /// The value of the parameter.
        /// </summary>
        object Value { get; set; }
        
        /// <summary>
        /// The position of the parameter.
        /// </summary>
        int Position { get; set; }
        
        /// <summary>
        /// The group of the parameter.
        /// </summary>
        string Group { get; set; }
    }
}
