using SOLRELIO.Common;

namespace SOLRELIO.Core
{
    #region Interfaces
    /// <summary>
    /// Represents a communication command.
    /// </summary>
    public interface ICommand {
        /// <summary>
        /// Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Requests.
        /// </summary>
        RequestParameterCollection Requests { get; set; }

        /// <summary>
        /// Responses.
        /// </summary>
        ResponseParameterCollection Responses { get; set; }
    }
    #endregion
}
