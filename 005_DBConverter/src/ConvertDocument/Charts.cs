/*
 * An observable list of Chart objects that raises collection-change events when charts are added
 * or removed.
 */
using System.Collections.ObjectModel;

namespace DBConverter.ConvertDocument
{
    public class Charts : ObservableCollection<Chart>
    {
        /// <summary>
        /// Initializes a new instance of the Charts class.
        /// </summary>
        public Charts() { }
    }
}
