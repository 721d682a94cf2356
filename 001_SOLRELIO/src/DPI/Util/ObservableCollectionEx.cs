/*
 * Observable collection that list types of the project (Enumeration) derive from; it adds nothing
 * to ObservableCollection that its callers use.
 */
using System.Collections.ObjectModel;

namespace DPI.Util
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}
