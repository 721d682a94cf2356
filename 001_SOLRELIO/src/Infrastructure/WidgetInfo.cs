using SOLRELIO.Common;

namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// Stores the Widget relate information
    /// </summary>
    public class WidgetInfo
    {
          /// <summary>
        /// Stores the WidgetName
        /// </summary>
        public string WidgetName;
       
        /// <summary>
        /// Stores the EventName
        /// </summary>
        public string EventName;

        /// <summary>
        /// Stores the Object of the node
        /// </summary>
        public object ObjectNode;

        /// <summary>
        /// Stores the information about the object 
        /// </summary>
        public string ObjectInfo;

        /// <summary>
        /// Publish Type
        /// </summary>
        public PublishType PublishOwner;
    }
}
