/*
 * Exercises device access end to end: polling and connecting memory devices, reading and writing
 * items at once and through queued requests, subscriptions, transfers between devices, features,
 * widgets, enumerations and the channel's query queue and traffic log. The shared DeviceSession
 * supplies the container, the connection service and, through Started, a connected device and its
 * client, and its WaitFor blocks until a condition holds. Most tests rely on the item values
 * listed in the class summary, and several check both the synchronous result and the callback or
 * event of the same operation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Data;
using SOLRELIO.Feature;
using SOLRELIO.Infrastructure;
using SOLRELIO.Network;
using SOLRELIO.UI;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    /// <summary>
    /// SOLRELIO's device jobs against the stand-in device of stubs/Device, whose items start with
    /// the values of its MemoryDevice.xml (Temperature 21.5, Setpoint 20, Count 3, Tag TT-101,
    /// Heater 0, Alarm 1). One of them changes the process's working directory, so they run apart from the others.
    /// </summary>
    [CollectionDefinition("Device access", DisableParallelization = true)]
    [Collection("Device access")]
    public class DeviceAccessTests
    {
        [Fact]
        public void PollRaisesCompletedWithTheDevicesOfAllTheConnections()
        {
            using (DeviceSession session = new DeviceSession())
            {
                DeviceFinder finder = new DeviceFinder(session.Container);
                DevicePollEventArgs completed = null;
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    // The handler stores the arguments before setting the event, so completed is
                    // assigned once Wait returns true.
                    finder.DevicePollCompleted += (sender, args) => { completed = args; done.Set(); };
                    // ADDRESS=1-2 is a range, so the first string gives Memory1 and Memory2 and
                    // the second gives Memory3, three devices in all.
                    finder.PollDevices("localhost", new List<string> { "CONNECTION_TYPE=Memory;ADDRESS=1-2;DEVICE_TYPE_CODE=7", "CONNECTION_TYPE=Memory;ADDRESS=3;DEVICE_TYPE_CODE=7" });
                    // The bounded wait makes a lost completion event fail the test instead of
                    // hanging it.
                    Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                }

                Assert.Equal(new[] { "Memory1", "Memory2", "Memory3" }, completed.DeviceList.Select(identity => identity.DeviceID));
                Assert.All(completed.DeviceList, identity => Assert.Equal(7, identity.DeviceTypeCode));

                // a connection type that the registry doesn't name has no finder
                IDeviceFinder none;
                // Polling a Serial connection still returns a Good status; the missing finder
                // shows up only as a null out value.
                Assert.True(StatusCode.IsGood(session.Connections.Poll("localhost", "CONNECTION_TYPE=Serial;ADDRESS=1", out none)));
                Assert.Null(none);
            }
        }

        [Fact]
        public void ConnectSetsUpTheDeviceThatTheConnectionServiceThenHolds()
        {
            using (DeviceSession session = new DeviceSession())
            {
                // Only Memory1 is expected among the connected devices afterwards, so the second
                // connection string adds none.
                DeviceConnectionEventArgs completed = session.Connect(DeviceSession.Memory1, "CONNECTION_TYPE=Memory;ADDRESS=5;DEVICE_TYPE_CODE=99");

                Assert.True(completed.IsDeviceConnected);
                IDevice device = session.Connections.GetDevice("Memory1");
                Assert.IsType<ClientFdaDevice>(device);
                // The connected device is also registered in the container under its ID, as the
                // same instance.
                Assert.Same(device, session.Container.Resolve<IDevice>("Memory1"));
                Assert.NotNull(device.FDADeviceConfiguration.GetSection("variableSection"));
                Assert.Equal(new[] { "Memory1" }, session.Connections.GetDevices().Select(connected => connected.DeviceID));

                session.Connections.DisconnectDevice("Memory1");
                // The cast reaches IsDeviceConnected, which the interface returned by
                // session.Connections does not offer.
                Assert.False(((ConnectionService)session.Connections).IsDeviceConnected("Memory1"));
                Assert.Null(session.Connections.GetDevice("Memory1"));
            }
        }

        [Fact]
        public void DeviceThatFailsToSetUpIsNotHandedOut()
        {
            using (DeviceSession session = new DeviceSession())
            using (StandInDevice.MemoryDataSource dataSource = new StandInDevice.MemoryDataSource(NamedProperties.Split(DeviceSession.Memory2), session) { Identity = DeviceIdentity.Split(DeviceSession.Memory2) })
            {
                // a definition whose device entry names no configuration file
                DeviceDefinition definition = new DeviceDefinition();
                // Both definitions name the client device type but no configuration file, so setup
                // has nothing to load and returns null rather than a half-built device.
                definition.AddElement(new ClientDeviceDefinition { Name = "ClientDevice", Type = "SOLRELIO.Client.ClientFdaDevice, SOLRELIO" });
                ConnectionService connections = (ConnectionService)session.Connections;
                Assert.Null(connections.SetupClientDevice(dataSource, definition));
                definition.AddElement(new UIDeviceDefinition { Name = "UIDevice", Type = "SOLRELIO.Client.ClientFdaDevice, SOLRELIO" });
                Assert.Null(connections.SetupUIDevice(dataSource, definition));
            }
        }

        [Fact]
        public void DataSourceWithoutAnApplicationAnswersThatNoDeviceIsDefined()
        {
            // The data source is created with null where the session is passed elsewhere, which is
            // the case this test covers.
            using (StandInDevice.MemoryDataSource dataSource = new StandInDevice.MemoryDataSource(NamedProperties.Split(DeviceSession.Memory1), null) { Identity = DeviceIdentity.Split(DeviceSession.Memory1) })
            {
                Assert.False(StatusCode.IsGood(dataSource.Open().StatusCode));
            }
        }

        [Fact]
        public void AnIdentityWrittenAsTextAndSplitBackKeepsAnEqualsSignInAValue()
        {
            DeviceIdentity identity = new DeviceIdentity { DeviceTag = "FT=101", Address = 5 };
            // The tag holds an equals sign, the same character that separates names from values in
            // the text form.
            string text = DeviceIdentity.ToString(identity);

            Assert.Equal("FT=101", DeviceIdentity.Split(text).DeviceTag);
            // Both parsers return the whole "FT=101" instead of splitting at its equals sign.
            Assert.Equal("FT=101", NamedProperties.Split(text)["DEVICE_TAG"]);
        }

        [Fact]
        public void StoppingWhileConnectingDisconnectsTheDevicesAlreadyConnected()
        {
            using (DeviceSession session = new DeviceSession())
            {
                DeviceConnector connector = new DeviceConnector(session.Container);
                int connecting = 0;
                DeviceConnectionEventArgs completed = null;
                // the user stops while the second device connects
                connector.ConnectionInProgress += (sender, args) => { if (args.Status == "Connecting to the device..." && ++connecting == 2) connector.StopDeviceConnection(); };
                connector.ConnectionCompleted += (sender, args) => completed = args;
                SynchronizationContext context = SynchronizationContext.Current;
                // The context is replaced only around ConnectDevice and restored in finally, so
                // the test thread keeps its own context even if the call throws.
                SynchronizationContext.SetSynchronizationContext(new InlineContext());
                try
                {
                    // PORT=9 is added to both devices so the channel they share can be looked for
                    // by name afterwards.
                    connector.ConnectDevice("localhost", new List<string> { DeviceSession.Memory1 + ";PORT=9", DeviceSession.Memory2 + ";PORT=9" });
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }

                // completed is set by an event handler, so the test waits for it instead of
                // reading it straight after ConnectDevice.
                DeviceSession.WaitFor(() => completed != null);
                Assert.True(completed.IsConnectionCancelled);
                // No channel named Memory:9 is left registered, which shows the first device,
                // already connected when the stop came, was disconnected again.
                Assert.DoesNotContain(ObjectRegistry.GetAll<IChannel>(), channel => channel.Name == "Memory:9");
            }
        }

        /// <summary>
        /// Runs what the connector's worker posts at once, on the worker's thread, so that the stop comes at a known step.
        /// </summary>
        private sealed class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state)
            {
                // The callback runs synchronously on the calling thread, so a handler that stops
                // the connector acts before the worker takes its next step.
                callback(state);
            }
        }

        [Fact]
        public void ConnectionProgressIsInTheLanguageOfTheApplication()
        {
            using (DeviceSession session = new DeviceSession())
            {
                DeviceConnector connector = new DeviceConnector(session.Container);
                List<string> statuses = new List<string>();
                // Statuses arrive from the connector's worker, so the list is locked both where it
                // is filled and where it is checked.
                connector.ConnectionInProgress += (sender, args) => { lock (statuses) statuses.Add(args.Status); };
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    connector.ConnectionCompleted += (sender, args) => done.Set();
                    connector.ConnectDevice("localhost", DeviceSession.Memory1);
                    Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                }
                // The check polls rather than asserting once, so it does not depend on that status
                // being added before ConnectionCompleted sets the event.
                DeviceSession.WaitFor(() => { lock (statuses) return statuses.Contains("Device connected. Loading the user interface..."); });
            }
        }

        [Fact]
        public void DeviceStartedFromAnotherDirectoryReadsItsConfigurationFromTheProgramFolder()
        {
            string directory = Environment.CurrentDirectory;
            // The working directory moves to the temp folder so a configuration found there would
            // come from the program folder, not from a relative path; finally restores it for
            // later tests.
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                using (DeviceSession session = DeviceSession.Started())
                {
                    Assert.NotNull(session.Device.FDADeviceConfiguration.GetSection("variableSection"));
                    Assert.NotNull(session.Client.DeviceConfiguration.GetWidgetDefinition("Overview"));
                }
            }
            finally
            {
                Environment.CurrentDirectory = directory;
            }
        }

        [Fact]
        public void ItemsAreReadAndWrittenByNameAtOnceAndThroughTheQueue()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                IDevice device = session.Device;
                object value;
                Assert.True(StatusCode.IsGood(device.Read("Temperature", out value)));
                IVariable temperature = device.GetOrCreateVariable("Temperature");
                // The raw value is formatted with the definition's format string, giving the text
                // "21.5" from the start value.
                Assert.Equal("21.5", temperature.Formatter.Format(value, device.GetVariableDefinition("Temperature").FormatString));
                // The value is given as text and converted to the item's float type; "warm" cannot
                // be converted, so the second write is Bad.
                Assert.True(StatusCode.IsGood(device.Write("Setpoint", "22.75")));
                Assert.Equal(22.75f, device.ReadValue<float>("Setpoint"));
                Assert.False(StatusCode.IsGood(device.Write("Setpoint", "warm")));
                // Pressure is not an item of the device, so reading it fails with a Bad status
                // instead of throwing.
                Assert.False(StatusCode.IsGood(device.Read("Pressure", out value)));
                // the data source throws on an item without a name
                ItemValueResultCollection values;
                DiagnosticInfoCollection diagnostics;
                // A nameless item makes the whole read report Bad through its status.
                Assert.False(StatusCode.IsGood(device.Read(new OperationContext(), new ItemCollection { new Item() }, out values, out diagnostics)));

                ItemValueCollection toWrite = new ItemValueCollection { new ItemValue(new ItemIdentifier("Count")) { Value = 7 } };
                WriteResponse written = null;
                // The callback stores the response, and IsCompleted is awaited before it is read,
                // so written is set by then.
                IAsyncResult writing = device.WriteAsync(new OperationContext(), toWrite, response => written = response);
                DeviceSession.WaitFor(() => writing.IsCompleted);
                Assert.True(StatusCode.IsGood(written.ResultCollection["Count"].StatusCode));

                ItemCollection toRead = new ItemCollection { new Item("Count"), new Item("Pressure") };
                ReadResponse read = null;
                IAsyncResult reading = device.ReadAsync(new OperationContext(), toRead, response => read = response);
                DeviceSession.WaitFor(() => reading.IsCompleted);
                // The count written through the queue, 7, is what the queued read returns, and the
                // unknown Pressure gets its own Bad result in the same response.
                Assert.Equal(7, read.ResultCollection["Count"].Value);
                Assert.False(StatusCode.IsGood(read.ResultCollection["Pressure"].StatusCode));
            }
        }

        [Fact]
        public void IntervalSubscriptionRaisesTheCurrentValuesUntilPausedOrRemoved()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                ClientFdaDevice device = session.Client;
                IDeviceDataSubscription subscription = device.CreateSubscription("Values");
                subscription.AddItem(new Item("Temperature"));
                // An interval of 0 lets the subscription publish as often as it can, so the test
                // does not wait on a timer.
                subscription.PublishingInterval = 0;
                List<object> values = new List<object>();
                // Events come from the subscription's thread, so the list is locked where it is
                // filled and where WaitFor checks it.
                subscription.DeviceSubscriptionEvent += (sender, args) => { lock (values) values.Add(args.Response.ResultCollection["Temperature"].Value); };
                device.AddSubscription(subscription);
                subscription.Subscribe();

                DeviceSession.WaitFor(() => { lock (values) return values.Contains(21.5f); });
                // The new value reaching the handler shows each publish reads the device's current
                // value rather than a cached one.
                device.Write("Temperature", 30f);
                DeviceSession.WaitFor(() => { lock (values) return values.Contains(30f); });

                device.PauseSubscription("Values");
                // Pausing by name clears IsActive at once, and ResumeAllSubscription sets it
                // again.
                Assert.False(subscription.IsActive);
                device.ResumeAllSubscription();
                Assert.True(subscription.IsActive);
                device.RemoveSubscription("Values");
                Assert.Null(device.GetSubscription("Values"));
                // Removing the subscription also leaves it inactive, not just unregistered.
                Assert.False(subscription.IsActive);
            }
        }

        [Fact]
        public void ChangeSubscriptionRaisesTheItemsThatChangedBadOnesIncluded()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                IDevice device = session.Device;
                DeviceDataChangeSubscription subscription = new DeviceDataChangeSubscription("Changes", device);
                subscription.AddItem(new Item("Temperature"));
                subscription.AddItem(new Item("Pressure"));
                subscription.PublishingInterval = 0;
                List<string> raised = new List<string>();
                subscription.DeviceSubscriptionEvent += (sender, args) => { lock (raised) raised.AddRange(args.Response.ResultCollection.Select(item => item.Name + "=" + item.Value)); };
                device.AddSubscription(subscription);
                subscription.Subscribe();

                // The first publish reports both items, Temperature with 21.5 and Pressure with an
                // empty value because it has no value, for a count of 2.
                DeviceSession.WaitFor(() => { lock (raised) return raised.Count == 2; });
                device.Write("Temperature", 30f);
                // After the write only Temperature changed, so one entry is added and the count
                // goes from 2 to 3; the unchanged bad Pressure is not raised again.
                DeviceSession.WaitFor(() => { lock (raised) return raised.Count == 3; });
                device.RemoveSubscription(subscription);
                Assert.Equal(new[] { "Temperature=21.5", "Pressure=", "Temperature=30" }, raised);
            }
        }

        [Fact]
        public void TransferCopiesItemsFromOneDeviceToAnother()
        {
            using (DeviceSession session = new DeviceSession())
            {
                session.Connect(DeviceSession.Memory1, DeviceSession.Memory2);
                IDevice source = session.Connections.GetDevice("Memory1");
                IDevice destination = session.Connections.GetDevice("Memory2");
                source.Write("Setpoint", 42f);
                source.Write("Tag", "TT-202");

                // DeviceItems pairs each end of the transfer with its device, the source it reads
                // from and the destination it writes to.
                DeviceDataTransfer transfer = new DeviceDataTransfer(new DeviceItems { Device = source }, new DeviceItems { Device = destination });
                ItemValueCollection items = new ItemValueCollection { new ItemValue(new ItemIdentifier("Setpoint")), new ItemValue(new ItemIdentifier("Tag")) };
                transfer.SetCollection(items);
                List<string> events = new List<string>();
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    transfer.DataTransferStarted += args => events.Add("started");
                    transfer.DataTransferStatus += status => events.Add(status.ItemName + " " + status.PrecentCompleted + " " + StatusCode.IsGood(status.StatusCode));
                    transfer.DataTransferCompleted += args => { events.Add("completed"); done.Set(); };
                    transfer.Start();
                    Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                }

                // Progress is counted per item: with two items the first reports 50 and the second
                // 100, between the started and completed events.
                Assert.Equal(new[] { "started", "Setpoint 50 True", "Tag 100 True", "completed" }, events);
                Assert.Equal(42f, destination.ReadValue<float>("Setpoint"));
                object tag;
                // The string tag is checked too, so text items are copied as well as floats.
                destination.Read("Tag", out tag);
                Assert.Equal("TT-202", tag);
            }
        }

        [Fact]
        public void TransferStartedAgainCopiesEveryItemAgain()
        {
            using (DeviceSession session = new DeviceSession())
            {
                session.Connect(DeviceSession.Memory1, DeviceSession.Memory2);
                IDevice source = session.Connections.GetDevice("Memory1");
                IDevice destination = session.Connections.GetDevice("Memory2");
                DeviceDataTransfer transfer = new DeviceDataTransfer(new DeviceItems { Device = source }, new DeviceItems { Device = destination });
                transfer.SetCollection(new ItemValueCollection { new ItemValue(new ItemIdentifier("Setpoint")), new ItemValue(new ItemIdentifier("Tag")) });
                List<string> statuses = new List<string>();
                transfer.DataTransferStatus += status => statuses.Add(status.ItemName);
                // An AutoResetEvent resets after each wait, so the same event can signal both runs
                // of the transfer.
                using (AutoResetEvent done = new AutoResetEvent(false))
                {
                    transfer.DataTransferCompleted += args => done.Set();
                    transfer.Start();
                    Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                    source.Write("Tag", "TT-303");
                    transfer.Start();
                    Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)));
                }

                // The second Start reports both items again, not only Tag, which is the one
                // changed between runs.
                Assert.Equal(new[] { "Setpoint", "Tag", "Setpoint", "Tag" }, statuses);
                object tag;
                destination.Read("Tag", out tag);
                Assert.Equal("TT-303", tag);
            }
        }

        [Fact]
        public void FeaturesOfTheFeatureSectionAnswerNamesAndExpressions()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                IDevice device = session.Device;
                // The features follow the start values: Alarm is 1 and Heater 0, so Alarm is on
                // and Heating off.
                Assert.True(device.IsFeatureEnabled("Alarm"));
                Assert.False(device.IsFeatureEnabled("Heating"));
                Assert.False(device.IsFeatureEnabled("Cooling"));
                FeatureExpression expression = new FeatureExpression(device.FeatureManager);
                // With Alarm true and Heating and Cooling false this is true And Not (false Or
                // false), which is true.
                Assert.True(expression.Evaluate("Alarm And Not ( Heating Or Cooling )"));

                device.Write("Heater", 1);
                // After Heater is set to 1 Heating is on, giving true And Not (true Or false),
                // which is false; the same expression object sees the change.
                Assert.False(expression.Evaluate("Alarm And Not ( Heating Or Cooling )"));
                Assert.True(device.IsFeatureSetMatch("Heating And Alarm"));
            }
        }

        [Fact]
        public void WidgetControllerRunsTheScreenOfItsDefinition()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                ClientFdaDevice device = session.Client;
                WidgetController widget = new WidgetController(device) { Definition = device.DeviceConfiguration.GetWidgetDefinition("Overview") };
                CountingOperation save = new CountingOperation { Name = "Save" };
                PlainControl settings = new PlainControl("Settings");
                PlainControl service = new PlainControl("Service") { Visible = false };
                widget.RegisterOperation(save);
                widget.AddControl(settings);
                widget.AddControl(service);
                // The operation and controls are registered before Initialize, so the definition
                // can refer to them by name.
                widget.Initialize();
                foreach (string name in new[] { "Temperature", "Setpoint", "Count" })
                {
                    // Bindable items are created for these three names before refreshing, so
                    // GetValue can return their values.
                    widget.GetOrCreateBindableDataItem(name);
                }

                widget.RefreshSync();
                // RefreshSync reads the device at once, so Setpoint already holds its start value
                // 20.
                Assert.Equal(20f, widget.GetValue("Setpoint"));
                widget.SetUserValue("Setpoint", "warm"); // a bad entry, corrected by the next
                widget.SetUserValue("Setpoint", "23.5");
                // A user value that has not been written yet marks the item hot; the bad entry
                // before it did not stop the good one from being kept.
                Assert.True(widget.IsItemHot("Setpoint"));
                Assert.True(StatusCode.IsGood(widget.WriteHotItems()));
                // WriteHotItems sends the pending value and clears the hot mark; the device read
                // below confirms 23.5 arrived.
                Assert.False(widget.IsItemHot("Setpoint"));
                Assert.Equal(23.5f, device.ReadValue<float>("Setpoint"));

                device.Write("Temperature", 19f);
                widget.Subscribe();
                // The widget's subscription must deliver the 19 written before Subscribe, so the
                // test waits instead of asserting at once.
                DeviceSession.WaitFor(() => 19f.Equals(widget.GetValue("Temperature")));

                // The OnApply event of the Overview definition runs Save once, disables Setpoint
                // and hides Settings; Service, hidden from the start, stays hidden.
                Assert.True(widget.ExecuteEvent("OnApply"));
                Assert.Equal(1, save.Runs);
                Assert.False(widget.IsItemEnabled("Setpoint"));
                Assert.False(settings.Visible);
                Assert.False(service.Visible);

                widget.SubscribeItem("Setpoint");
                // SubscribeItem adds Setpoint to one of the widget's subscriptions and
                // UnsubscribeItem takes it out again.
                Assert.Contains(widget.WidgetSubscriptions, subscription => subscription.ContainsItem("Setpoint"));
                widget.UnsubscribeItem("Setpoint");
                Assert.DoesNotContain(widget.WidgetSubscriptions, subscription => subscription.ContainsItem("Setpoint"));
                widget.WriteAsync(new ItemValueCollection { new ItemValue(new ItemIdentifier("Count")) { Value = 11 } });
                // Count is read right after WriteAsync without waiting, so the test expects the
                // write to be done when the call returns.
                Assert.Equal(11, device.ReadValue<int>("Count"));
                // Setpoint keeps 23.5, so writing Count does not resend other values.
                Assert.Equal(23.5f, device.ReadValue<float>("Setpoint"));
                // The widget is disposed inside the session's using block, so it is released while
                // its device is still connected.
                widget.Dispose();
            }
        }

        [Fact]
        public void EnumerationDataItemSelectsTheItemThatTheDeviceReports()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                IDevice device = session.Device;
                EnumerationDefinition steps = new EnumerationDefinition { Name = "Steps" };
                steps.AddElement(new EnumItemDefinition { Name = "Low", Value = "1.2", Label = "Low" });
                steps.AddElement(new EnumItemDefinition { Name = "High", Value = "1.4", Label = "High" });
                EnumDataItem setpoint = new EnumDataItem(device.GetVariableDefinition("Setpoint"), device, device.ResourceProvider);
                setpoint.AttachEnumeration(steps);

                // both values round to 1: the device's own value still picks its item
                device.Write("Setpoint", 1.4f);
                object value;
                device.Read("Setpoint", out value);
                // The value read back from the device, not the written float, is what selects the
                // item.
                setpoint.SetDeviceValue(new ItemValueResult("Setpoint") { Value = value });
                Assert.Equal("High", setpoint.GetCurrentDataItem().Name);
                Assert.Equal(1.4f, setpoint.Value);
            }
        }

        [Fact]
        public void SpecialEnumerationItemShowsTheTextThatTheDeviceHolds()
        {
            using (DeviceSession session = DeviceSession.Started())
            {
                IDevice device = session.Device;
                EnumerationDefinition tags = new EnumerationDefinition { Name = "Tags" };
                tags.AddElement(new EnumItemDefinition { Name = "Own", Value = "1", SpecialEnumName = "Tag", PrefixLabel = "Tag" });
                BindableSpecialEnumVariable count = new BindableSpecialEnumVariable(device.GetVariableDefinition("Count"), device, device.ResourceProvider);
                count.AttachEnumeration(tags);
                // The item's text is its prefix label followed by the device's Tag value, TT-101
                // at the start.
                Assert.Equal("Tag TT-101", count.Enumeration.Single().Text);
            }
        }

        [Fact]
        public void ChannelAnswersQueriesAndKeepsTheLatestTrafficInItsLog()
        {
            using (DeviceSession session = new DeviceSession())
            {
                // PORT=8 gives this device its own channel, kept apart from the other tests'
                // channels.
                session.Connect("CONNECTION_TYPE=Memory;ADDRESS=3;DEVICE_TYPE_CODE=7;PORT=8");
                IDevice device = session.Connections.GetDevice("Memory3");
                IChannel channel = device.DataSource.Channel;

                IChannelResponse response = channel.ExecuteQuerySync(new ChannelQuery { Data = new byte[] { 3, 1, 0 }, Context = new OperationContext() });
                Assert.True(StatusCode.IsGood(response.StatusCode));
                // The sync query returns the request data unchanged as the response.
                Assert.Equal(new byte[] { 3, 1, 0 }, response.Data);
                // A query with no data is rejected with ArgumentException when it is queued, not
                // as a Bad result.
                Assert.Throws<ArgumentException>(() => channel.ExecuteQuery(new ChannelQuery { Data = new byte[0], Context = new OperationContext() }));

                // queued all at once and answered in the order of their priority
                List<IAsyncResult> results = Enumerable.Range(0, 110)
                    .Select(i => channel.ExecuteQuery(new ChannelQuery { Data = new byte[] { (byte)(i % 2), (byte)i }, Context = new OperationContext { Priority = i } }))
                    .ToList();
                DeviceSession.WaitFor(() => results.All(result => result.IsCompleted));

                List<SOLRELIO.DataAccess.IOBuffer> log = device.GetChannelTrafficData(0, 1000);
                // Counted: 1 sync query plus 110 queued ones is 111 exchanges, and the log keeps
                // the latest 101, so the sync one and i 0 to 8 drop out.
                Assert.Equal(101, log.Count);
                // The second byte of each response is i, so the log holds i 9 to 109 in ascending
                // order, the order of their priorities.
                Assert.Equal(Enumerable.Range(9, 101).Select(i => (byte)i), log.Select(entry => ((byte[])entry.ResponseData.Data)[1]));
                // The third argument selects entries by the request's first byte: i % 2 is 1 for
                // the odd i from 9 to 109, 51 entries.
                Assert.Equal(51, channel.GetChannelTrafficData(0, 1000, 1).Count);

                // sent from several threads while the channel's thread takes them
                List<IAsyncResult> sent = new List<IAsyncResult>();
                // 16 threads send 1000 queries each, 16000 in all, while the channel's thread is
                // taking them; the list of results is locked because the threads add to it at
                // once.
                Parallel.For(0, 16, thread =>
                {
                    for (int i = 0; i < 1000; i++)
                    {
                        IAsyncResult result = channel.ExecuteQuery(new ChannelQuery { Data = new byte[] { 3, (byte)thread, (byte)i }, Context = new OperationContext() });
                        lock (sent) sent.Add(result);
                    }
                });
                DeviceSession.WaitFor(() => sent.All(result => result.IsCompleted));

                // a stopped channel doesn't answer: the wait ends Bad after its 20 seconds, and the
                // query is not sent when the channel starts again
                channel.Stop();
                // The short sleep lets the stop take hold before the next query is made.
                Thread.Sleep(100);
                Assert.False(StatusCode.IsGood(channel.ExecuteQuerySync(new ChannelQuery { Data = new byte[] { 5, 0, 0, 0 }, Context = new OperationContext() }).StatusCode));
                channel.Start();
                // This sync query after the restart, marked by last byte 1, is the one whose
                // result is checked below.
                channel.ExecuteQuerySync(new ChannelQuery { Data = new byte[] { 5, 0, 0, 1 }, Context = new OperationContext { Priority = 3 } });
                // Only the query sent after the restart is in the log for first byte 5, so the one
                // made while stopped was dropped rather than sent later.
                Assert.Equal(new byte[] { 5, 0, 0, 1 }, (byte[])channel.GetChannelTrafficData(0, 1000, 5).Single().RequestData.Data);
            }
        }
    }
}
