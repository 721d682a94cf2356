using SOLRELIO.Data;


namespace SOLRELIO.Network
{
    /// <summary>
    /// Class to uniquely identify a channel based on the device and module index...
    /// </summary>
    public class ChannelIdentity
    {
        protected int _HashKey;

        protected string _UniqueKey;
        public string UniqueKey
        {
            get { return _UniqueKey; }
        }

        public ChannelIdentity()
        {
        }
    }
}
