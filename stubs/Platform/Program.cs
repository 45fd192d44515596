// Starts the platform stand-in (see PlatformServer) on 127.0.0.1, on the port given as the first
// argument (8090 when none), with platform-data.json beside the exe.
using System;
using System.IO;
using System.Threading;

namespace Platform
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            PlatformServer server = new PlatformServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "platform-data.json"));
            server.Start(port);
            Console.WriteLine("platform stand-in on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
