// Stand-in for the LED controller: starts CDeviceStub on loopback with the settings of
// DeviceStub.exe.config (appSettings), each of which may be overridden by an argument Key=Value.
using System;
using System.Configuration;
using System.Threading;

namespace DeviceStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settings = new System.Collections.Specialized.NameValueCollection(ConfigurationManager.AppSettings);
            foreach (string arg in args)
            {
                int n = arg.IndexOf('=');
                if (n > 0) settings[arg.Substring(0, n)] = arg.Substring(n + 1);
            }
            CDeviceStub stub = new CDeviceStub(settings["Address"] ?? "127.0.0.2",
                int.Parse(settings["DevicePort"] ?? "5761"),
                int.Parse(settings["SearchPort"] ?? "5760"),
                int.Parse(settings["SearchReplyPort"] ?? "5760"));
            stub.Start();
            Console.WriteLine("Device stand-in on {0}: frames TCP {1}, search UDP {2} (replies to port {3}). Enter stops it.",
                stub.Address, stub.DevicePort, stub.SearchPort, stub.SearchReplyPort);
            if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            stub.Dispose();
        }
    }
}
