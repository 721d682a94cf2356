// Stand-in device (no transport or field device here): the channel of the "Memory" connection, a
// loopback. The provider that Repositories/DeviceRegistry.xml names keeps one started channel per
// CONNECTION_TYPE and PORT in SOLRELIO's ObjectRegistry; ChannelBase queues the queries and the
// channel's thread answers each frame with its own bytes, logging request and response in the
// traffic log under the device address in the frame's first byte.
using System;
using System.Linq;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.DataAccess;
using SOLRELIO.Network;

namespace StandInDevice
{
    public class MemoryChannelProvider : IChannelProvider
    {
        private static readonly object _Lock = new object();

        public IChannel GetOrCreateChannel(OperationContext context, NamedProperties connectionProperties, IDPIApplication solrelioApplication, out DiagnosticInfo diagnosticInfo)
        {
            diagnosticInfo = null;
            string name = connectionProperties["CONNECTION_TYPE"] + ":" + connectionProperties.GetValueAsString("PORT", "0");
            lock (_Lock)
            {
                IChannel channel = ObjectRegistry.GetAll<IChannel>().FirstOrDefault(registered => registered.Name == name);
                if (channel == null)
                {
                    channel = new MemoryChannel(connectionProperties) { Name = name };
                    channel.Start();
                    ObjectRegistry.RegisterComponentInstance(name, typeof(IChannel), channel);
                }
                return channel;
            }
        }
    }

    public class MemoryChannel : ChannelBase
    {
        public MemoryChannel(NamedProperties connectionProperties) : base(connectionProperties)
        {
        }

        protected override void Run()
        {
            while (!_StopMaster)
            {
                IChannelQuery query = RequestQueue != null ? GetNextRequest() : null;
                if (query == null)
                {
                    Thread.Sleep(5);
                    continue;
                }
                CurrentRequest = query;
                byte[] frame = (byte[])query.Data;
                _CurrTrafficData = new IOBuffer { Address = frame[0] };
                _CurrTrafficData.RequestData.Data = frame;
                _CurrTrafficData.RequestData.TimeStamp = DateTime.Now;

                AsyncQueryResult result = (AsyncQueryResult)query.AsyncResult;
                result.Response.Data = (byte[])frame.Clone();
                result.Response.StatusCode = StatusCode.Good;
                _CurrTrafficData.ResponseData.Data = result.Response.Data;
                _CurrTrafficData.ResponseData.TimeStamp = DateTime.Now;
                EnqueueChannelTrafficData();

                CurrentRequest = null;
                result.IsCompleted = true;
            }
        }

        public override void Shutdown()
        {
            Stop();
        }
    }
}
