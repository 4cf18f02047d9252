using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AndroidHost;
using Monitor.MobileG5.Droid;
using Monitor.MobileG5.Shared;
using Xunit;

// The app's statics (Xamarin.Forms, the phone) allow one device at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Monitor.MobileG5.Tests
{
    /// <summary>
    /// The app on a new device, and a web server on a free local port that serves a page once Serve
    /// is called.
    /// </summary>
    public sealed class Device : IDisposable
    {
        private HttpListener server;
        public readonly string Url = $"http://127.0.0.1:{FreePort()}";
        public readonly string DataDir = Directory.CreateTempSubdirectory().FullName;
        public Phone Phone;

        public string Start()
        {
            Phone = new Phone(DataDir, typeof(MainActivity).Assembly);
            return Phone.Start();
        }

        /// <summary>
        /// Types the lines and gives the last screen.
        /// </summary>
        public string Run(params string[] lines)
        {
            var screen = "";
            foreach (var line in lines) screen = Phone.Execute(line);
            return screen;
        }

        /// <summary>
        /// A started app whose page, at the server's URL saved on the settings screen, has loaded.
        /// </summary>
        public static Device WithPage()
        {
            var device = new Device();
            device.Serve();
            device.Start();
            device.Run("tap Settings", $"set {SettingKeys.MonitorURLKey} {device.Url}", "back", "page loadingCompleted");
            return device;
        }

        public void Serve()
        {
            server = new HttpListener();
            server.Prefixes.Add(Url + "/");
            server.Start();
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    await context.Response.OutputStream.WriteAsync("<html>monitor</html>"u8.ToArray());
                    context.Response.Close();
                }
            });
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            server?.Close();
            Directory.Delete(DataDir, true);
        }
    }
}
