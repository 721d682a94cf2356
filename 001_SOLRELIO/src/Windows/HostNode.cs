/*
 * Simple holder of a host's name, icon name and label; its setters only store values and raise no
 * change notifications, and the constructor sets nothing, so all three start null.
 */
using SOLRELIO.Core;
namespace SOLRELIO.Windows
{
    public class HostNode:SOLRELIOBase
    {
        string _Name;
        string _IconName;
        string _Label;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public string IconName
        {
            get
            {
                return _IconName;
            }
            set
            {
                _IconName = value;
            }
        }

        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                _Label = value;
            }
        }
        public HostNode()
        {
          
        }
   
    }
}
