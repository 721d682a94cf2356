/*
 * Observable collection of charts that adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace DVT
{
    public class Charts : ObservableCollection<Chart>
    {
        public Charts()
        {
        }
    }

}
