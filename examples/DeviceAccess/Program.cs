// Example of SOLRELIO's device access, on Linux or Windows, against the stand-in device of
// stubs/Device: a SOLRELIOApplication over the program folder (which holds
// Repositories/DeviceRegistry.xml) polls a "Memory" connection for devices, connects one, reads,
// writes and subscribes to its items and prints them.
using System;
using System.Collections.Generic;
using System.Threading;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Core;
using SOLRELIO.Data;
using SOLRELIO.Infrastructure;
using SOLRELIO.Network;

namespace DeviceAccess
{
    /// <summary>
    /// The library's caller: sets up the container and loads the device registry of the program
    /// folder (SOLRELIOApplication does both), and builds its device by connecting it.
    /// </summary>
    internal sealed class ExampleApplication : SOLRELIOApplication
    {
        /// <summary>
        /// Set by the first disposing call, so a later call skips Close; base.Dispose still runs on
        /// every call.
        /// </summary>
        private bool _Closed;

        public ExampleApplication() : base(AppContext.BaseDirectory)
        {
        }

        public IConnectionService Connections
        {
            get { return Container.Resolve<IConnectionService>(); }
        }

        /// <summary>
        /// Waits at most 30 seconds for ConnectionCompleted, then looks the device up whatever
        /// happened, so the result only tells whether "Memory1" is among the connections.
        /// </summary>
        public override bool BuildDevice()
        {
            DeviceConnector connector = new DeviceConnector(Container);
            using (ManualResetEventSlim completed = new ManualResetEventSlim())
            {
                // Subscribed before ConnectDevice, so a completion raised during that call still
                // sets the event.
                connector.ConnectionCompleted += (sender, args) => completed.Set();
                // With no DeviceID in the string, the Memory connector names the device
                // CONNECTION_TYPE plus ADDRESS, which gives the "Memory1" looked up below.
                connector.ConnectDevice("localhost", "CONNECTION_TYPE=Memory;ADDRESS=1;DEVICE_TYPE_CODE=7");
                completed.Wait(TimeSpan.FromSeconds(30));
            }
            Device = Connections.GetDevice("Memory1");
            return Device != null;
        }

        /// <summary>
        /// Closes the connections; the container disposes the application it holds while it is
        /// disposed, so this runs once.
        /// </summary>
        protected override void Dispose(bool disposable)
        {
            // A false argument skips Close, so connections are closed only on a disposing call.
            if (disposable && !_Closed)
            {
                _Closed = true;
                Connections.Close();
            }
            base.Dispose(disposable);
        }
    }

    internal static class Program
    {
        private static int Main()
        {
            // Disposing at the end of the block closes the connections, on the early return of 1
            // as well.
            using (ExampleApplication application = new ExampleApplication())
            {
                // Polling only prints what it finds; the device used below comes from BuildDevice.
                Poll(application);
                if (!application.BuildDevice())
                {
                    Console.WriteLine("The device did not connect.");
                    return 1;
                }
                IDevice device = application.Device;
                Console.WriteLine("Connected " + device.DeviceID);
                foreach (string name in new[] { "Temperature", "Setpoint", "Count", "Tag" })
                {
                    Print(device, name);
                }
                // The value is converted to Setpoint's data type before it is stored, and the
                // Print after it shows the stored value.
                Console.WriteLine("Write Setpoint = 23.5: " + Status(device.Write("Setpoint", 23.5f)));
                Print(device, "Setpoint");
                // The memory data source answers Bad for a value that doesn't convert to the
                // item's type and for an item it doesn't hold, which these two writes probe.
                Console.WriteLine("Write Setpoint = warm: " + Status(device.Write("Setpoint", "warm")));
                Console.WriteLine("Write Pressure = 1: " + Status(device.Write("Pressure", 1)));
                Subscribe(device);
            }
            return 0;
        }

        private static void Poll(ExampleApplication application)
        {
            DeviceFinder finder = new DeviceFinder(application.Container);
            using (ManualResetEventSlim completed = new ManualResetEventSlim())
            {
                // Set once every found identity is printed, which releases the wait below.
                finder.DevicePollCompleted += (sender, args) =>
                {
                    foreach (DeviceIdentity identity in args.DeviceList)
                    {
                        Console.WriteLine("Found " + identity.DeviceID + " at address " + identity.Address);
                    }
                    completed.Set();
                };
                // Polls the address range 1-2, while BuildDevice later connects address 1 only.
                finder.PollDevices("localhost", new List<string> { "CONNECTION_TYPE=Memory;ADDRESS=1-2;DEVICE_TYPE_CODE=7" });
                // A timeout is not reported; the program just moves on.
                completed.Wait(TimeSpan.FromSeconds(30));
            }
        }

        /// <summary>
        /// Subscribes to Temperature (published every second) and changes it twice.
        /// </summary>
        private static void Subscribe(IDevice device)
        {
            IDeviceDataSubscription subscription = device.CreateSubscription("Temperature");
            subscription.AddItem(new Item("Temperature"));
            subscription.PublishingInterval = 1;
            // Each successful WaitOne consumes the one signal, and several publications before a
            // wait count as one.
            using (AutoResetEvent raised = new AutoResetEvent(false))
            {
                subscription.DeviceSubscriptionEvent += (sender, args) =>
                {
                    Console.WriteLine("Subscription: " + args.Response.ResultCollection["Temperature"]);
                    raised.Set();
                };
                device.AddSubscription(subscription);
                subscription.Subscribe();
                // Trace: wait for a first publication, write 22, wait, write 22.5, then the wait
                // after the loop lets that last change print; each wait gives up after 10 seconds
                // without notice.
                foreach (float temperature in new[] { 22f, 22.5f })
                {
                    raised.WaitOne(TimeSpan.FromSeconds(10));
                    device.Write("Temperature", temperature);
                }
                raised.WaitOne(TimeSpan.FromSeconds(10));
                // Removed inside the using block, before the event its handler sets is disposed.
                device.RemoveSubscription(subscription);
            }
        }

        private static void Print(IDevice device, string name)
        {
            object value;
            StatusCode status = device.Read(name, out value);
            // The value is formatted with the variable's Formatter and its definition's
            // FormatString even when the read status is Bad.
            string text = device.GetOrCreateVariable(name).Formatter.Format(value, device.GetVariableDefinition(name).FormatString);
            Console.WriteLine("Read " + name + " = " + text + " (" + Status(status) + ")");
        }

        private static string Status(StatusCode status)
        {
            // Any status that IsGood does not accept prints as Bad.
            return StatusCode.IsGood(status) ? "Good" : "Bad";
        }
    }
}
