/*
 * Gives a named observable collection type for Chart instances.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;


namespace DBConverter
{
    public class Charts : ObservableCollection<Chart>
    {

    }
}
