using SOLRELIO.Network;
namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// Contains the object triggered for availing use case
    /// </summary>
    public class UseCaseInfo
    {
        /// <summary>
        /// Constructor for use case
        /// </summary>
        /// <param name="useCaseName">use case name</param>
        /// <param name="device">device object</param>
        /// <param name="actionType">type of action</param>
        public UseCaseInfo(string useCaseName, IDevice device, string actionType)
        {
            this.Device = device;
            this.Name = useCaseName;
            this.ActionType = actionType;
        }


        /// <summary>
        /// Gets the device object
        /// </summary>
        public IDevice Device { get; set; }


        /// <summary>
        /// Gets the nusecase name
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Gets the data object
        /// </summary>
        public object Data { get; set; }


        /// <summary>
        /// Gets the action type
        /// </summary>
        public string ActionType { get; set; }
    }
}
