// Shared by the program's test projects (rCloud.Tests, rCloudDroid.Tests): the app's gauge manager
// and a gauge as they stand once the gauge licence check has passed, and the weather lookup's
// requests sent on to the test's own server. No key is made; the tests begin behind the check.
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using DM32SDK.Droid;
using DM32SDKBase;
using rCloudMobile.Droid;

namespace rCloud.TestSupport
{
    public static class BehindLicence
    {
        const BindingFlags Inside = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// What DM32Manager.Initialize does once its licence check has passed: the log, the UI
        /// scheduler, the device lists from the SDK's assets, the monitor, the main-loop context.
        /// Runs on the main loop.
        /// </summary>
        public static void PrepareGaugeManager()
        {
            var manager = App.GaugeManager;
            typeof(DM32ManagerBase).GetProperty(nameof(DM32ManagerBase.Logger)).SetValue(null, App.Logger);
            manager.UIContext = TaskScheduler.FromCurrentSynchronizationContext();
            var createRange = typeof(DM32Manager).GetMethod("CreateRange", Inside);
            foreach (var (file, list) in new[] { ("Devices.xml", DM32ManagerBase.AllDM32Devices), ("Devices_DM32X.xml", DM32ManagerBase.AllDM32XDevices) })
                foreach (var d in XDocument.Load(App.Context.Assets.Open(file)).Descendants("Device"))
                    list.Add(new Device(Convert.ToInt16(d.Attribute("ID").Value), d.Attribute("make").Value, d.Attribute("name").Value,
                        d.Descendants("Range").Select(r => (DM32SDKBase.Range)createRange.Invoke(manager, new object[] { r })).ToList(), d.Attribute("fw").Value));
            typeof(DM32ManagerBase).GetMethod("CreateGaugeMonitor", Inside).Invoke(manager, new object[] { false });
            manager.SetAndroidSyncContext(Application.SynchronizationContext);
        }

        /// <summary>
        /// A DM32 on this machine (stubs/Gauge at the given port) joined to the app's gauge manager,
        /// built as the DM32Gauge constructor builds it once its check has passed: the base part,
        /// then the SDK's TCP client.
        /// </summary>
        public static DM32Gauge ConnectGauge(int port)
        {
            var gauge = (DM32Gauge)RuntimeHelpers.GetUninitializedObject(typeof(DM32Gauge));
            typeof(DM32GaugeBase).GetConstructor(Inside, new[] { typeof(DM32ClientType), typeof(DM32ManagerBase), typeof(string), typeof(string) })
                .Invoke(gauge, new object[] { DM32ClientType.DM32TcpClient, App.GaugeManager, "", "127.0.0.1" });
            typeof(DM32GaugeBase).GetField("_gaugeClient", Inside).SetValue(gauge, Activator.CreateInstance(
                typeof(DM32Gauge).Assembly.GetType("DM32SDK.Droid.DM32TcpClientAsync"), Inside, null, new object[] { "127.0.0.1", port }, null));
            Xunit.Assert.True(App.GaugeManager.ConnectGauge(gauge));
            return gauge;
        }
    }

    /// <summary>The weather lookup's setting names this machine; its requests go on to the port the test's server got.</summary>
    public sealed class ToServer : DelegatingHandler
    {
        readonly Uri _server;
        public ToServer(string server) : base(new HttpClientHandler()) { _server = new Uri(server); }
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            request.RequestUri = new UriBuilder(request.RequestUri) { Port = _server.Port }.Uri;
            return base.SendAsync(request, ct);
        }
    }
}
