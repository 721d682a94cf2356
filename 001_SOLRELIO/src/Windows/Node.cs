using System.Windows.Media;
using SOLRELIO.Core;

namespace SOLRELIO.Windows
{
    /// <summary>
    /// The kinds of node in the network tree.
    /// </summary>
    public enum NodeTypes
    {
        Computer,
        ComPort,
        Device
    }

    /// <summary>
    /// A node of the network tree: its kind and the icon shown for it.
    /// </summary>
    public class Node : SOLRELIOBase
    {
        NodeTypes _Type;
        ImageSource _Icon;

        public NodeTypes Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                OnPropertyChanged("Type");
            }
        }

        public ImageSource Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                _Icon = value;
                OnPropertyChanged("Icon");
            }
        }
    }
}
