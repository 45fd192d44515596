/*
 * Starts a PlatformServer in-process on a loopback port that the OS has just reported free. It
 * points the static Setting.ServerUrl at the server, and Dispose stops it.
 */
using Platform;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace DrugSupervise.Tests
{
    /// <summary>
    /// The platform stand-in started in-process on a free loopback port, with Setting.ServerUrl
    /// pointed at it.
    /// </summary>
    public class PlatformStandIn : IDisposable
    {
        public readonly PlatformServer Server;
        public readonly string Url;

        public PlatformStandIn()
        {
            // Port 0 lets the OS pick a free port. The probe is stopped at once so the server can
            // bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The server loads its records from platform-data.json in the test output folder.
            Server = new PlatformServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform-data.json"));
            Server.Start(port);
            Url = "http://127.0.0.1:" + port + "/";
            Setting.ServerUrl = Url + "platform/";
            // PageSize is static and other tests change it, so it is reset to 20 for each new
            // server.
            Setting.PageSize = 20;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
