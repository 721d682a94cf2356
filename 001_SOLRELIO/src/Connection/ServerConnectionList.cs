/*
 * A plain list of network channels, with no members of its own.
 */
using System.Collections.Generic;

namespace SOLRELIO.Connection
{
    public class ServerConnectionList : List<INetworkChannel>
    {
        public ServerConnectionList()
        {

        }
    }
}
