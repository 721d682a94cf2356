/*
 * Observable collection of worksheets that notifies listeners when its contents change.
 */
using System.Collections.ObjectModel;

namespace DBConverter.ConvertDocument
{
    public class Worksheets : ObservableCollection<Worksheet>
    {
    }
}
