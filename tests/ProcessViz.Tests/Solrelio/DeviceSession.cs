using System;
using System.Linq;
using System.Threading;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Core;
using SOLRELIO.Data;
using SOLRELIO.Infrastructure;
using SOLRELIO.Network;
using SOLRELIO.UI;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    /// <summary>
    /// The library's caller, as the example is: an application over the test output folder, which
    /// holds the stand-in device's Repositories/DeviceRegistry.xml and MemoryDevice.xml. Dispose
    /// closes the connections, as a program does on exit, and then the container.
    /// </summary>
    internal sealed class DeviceSession : SOLRELIOApplication
    {
        public const string Memory1 = "CONNECTION_TYPE=Memory;ADDRESS=1;DEVICE_TYPE_CODE=7";
        public const string Memory2 = "CONNECTION_TYPE=Memory;ADDRESS=2;DEVICE_TYPE_CODE=7";

        public DeviceSession() : base(AppContext.BaseDirectory)
        {
        }

        public IConnectionService Connections
        {
            get { return Container.Resolve<IConnectionService>(); }
        }

        public ClientFdaDevice Client
        {
            get { return (ClientFdaDevice)Device; }
        }

        /// <summary>
        /// Connects through DeviceConnector and gives its ConnectionCompleted arguments.
        /// </summary>
        public DeviceConnectionEventArgs Connect(params string[] connectionStrings)
        {
            DeviceConnector connector = new DeviceConnector(Container);
            DeviceConnectionEventArgs completed = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                connector.ConnectionCompleted += (sender, args) => { completed = args; done.Set(); };
                connector.ConnectDevice("localhost", connectionStrings.ToList());
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "connection completed");
            }
            return completed;
        }

        public override bool BuildDevice()
        {
            Connect(Memory1);
            Device = Connections.GetDevice("Memory1");
            return Device != null;
        }

        public static DeviceSession Started()
        {
            DeviceSession session = new DeviceSession();
            Assert.True(session.BuildDevice());
            return session;
        }

        private bool _Closed;

        /// <summary>
        /// The container disposes the application it holds while it is disposed: the connections
        /// are closed on the first call only.
        /// </summary>
        protected override void Dispose(bool disposable)
        {
            if (disposable && !_Closed)
            {
                _Closed = true;
                Connections.Close();
            }
            base.Dispose(disposable);
        }

        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }
    }

    /// <summary>
    /// The device copy that the program hands DeviceDataTransfer: reads and writes through a
    /// connected device.
    /// </summary>
    internal sealed class DeviceItems : IDeviceDataDownload, IDeviceDataUpload
    {
        public IDevice Device { get; set; }

        public int GetTotalItemToCollect()
        {
            return 0;
        }

        public StatusCode Read(UploadDownloadItemCollection itemsToRead, out UploadDownloadResultItemCollection result, out DiagnosticInfoCollection diagnosticInfoCollection)
        {
            ItemCollection items = new ItemCollection();
            itemsToRead.ForEach(item => items.Add(new Item(item.ItemName)));
            ItemValueResultCollection values;
            StatusCode status = Device.Read(new OperationContext(), items, out values, out diagnosticInfoCollection);
            result = new UploadDownloadResultItemCollection();
            result.AddRange(values.Select(value => new UploadDownloadResultItem(value.Name, value.Value, value.StatusCode)));
            return status;
        }

        public StatusCode Write(UploadDownloadItemCollection itemsToWrite, out UploadDownloadResultItemCollection result, out DiagnosticInfoCollection diagnosticInfoCollection)
        {
            ItemValueCollection values = new ItemValueCollection();
            itemsToWrite.ForEach(item => values.Add(new ItemValue(new ItemIdentifier(item.ItemName)) { Value = item.Value }));
            ItemResultCollection results;
            StatusCode status = Device.Write(new OperationContext(), values, out results, out diagnosticInfoCollection);
            result = new UploadDownloadResultItemCollection();
            result.AddRange(results.Select(item => new UploadDownloadResultItem(item.Name, null, item.StatusCode)));
            return status;
        }
    }

    /// <summary>
    /// An operation of a device screen, as the program registers it: counts its runs.
    /// </summary>
    internal sealed class CountingOperation : IOperation
    {
        public int Runs;

        public bool Execute()
        {
            Runs++;
            return true;
        }

        public string Name { get; set; }
        public OperationDefinition OperationDefinition { get; set; }
        public IDevice Device { get; set; }
        public SOLRELIO.Localization.IResourceProvider ResourceProvider { get { return Device.ResourceProvider; } }
        public ControlDefinition ControlDefinition { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A control of a device screen, as the program's view would be: keeps its state.
    /// </summary>
    internal sealed class PlainControl : IControl
    {
        public PlainControl(string name)
        {
            Definition = new ControlDefinition { Name = name };
            Enabled = true;
            Visible = true;
        }

        public ControlDefinition Definition { get; set; }
        public IWidgetController Controller { get; set; }
        public IDevice Device { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        public void Initialize()
        {
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
