using System;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using PhoneStandIn;
using Xunit;

// The stand-in phone is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MicroGrid.Tests
{
    /// <summary>
    /// A fresh phone for each test: empty isolated storage, and the web service stand-in on a free
    /// port, which the app's resources are pointed at.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly Backend.Server Service;

        protected PhoneTest()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Service = Backend.Server.Start(port);
            Device.ResourceFilter = s => s.Replace("//localhost:8086/", "//localhost:" + port + "/");
        }

        protected static void Launch()
        {
            Device.Start(typeof(App));
        }

        /// <summary>Runs a device command and returns what it printed; the device must know the command and its target.</summary>
        protected static string Do(string command)
        {
            string printed = Device.Do(command);
            Assert.DoesNotContain("error:", printed);
            Assert.Null(Device.Crash);
            return printed;
        }

        /// <summary>Waits until the screen shows the text, and returns the screen.</summary>
        protected static string Shows(string text, int milliseconds = 20000)
        {
            string screen = "";
            bool shown = Device.Until(() => (screen = Device.Screen()).Contains(text), milliseconds);
            Assert.Null(Device.Crash);
            Assert.True(shown, "the screen never showed \"" + text + "\":\n" + screen);
            return screen;
        }

        /// <summary>Waits until the device has printed the text.</summary>
        protected static void Printed(string text)
        {
            Assert.True(Device.Until(() => Device.Log.Contains(text)), "never printed \"" + text + "\":\n" + Device.Log);
        }

        public void Dispose()
        {
            Device.Stop();
            Service.Stop();
        }
    }
}
