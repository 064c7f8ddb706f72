/*
 * Holds static network helpers: the page size used for file transfers, the local IPv4 address, and
 * a hex dump for logging.
 */
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace ObnoVan.NetTool
{
    public static class NetUtilites
    {
        public const double FilePageLen = (double)0x19000;
        public static IPAddress LocalIP()
        {
            IPAddress address = IPAddress.Parse(@"0.0.0.0");
            IPAddress[] ips;
            // 获取本机所有IP地址:
            ips = Dns.GetHostAddresses(Dns.GetHostName());
            // The first IPv4 address in the order DNS returns them is used.
            foreach (IPAddress ip in ips)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork) // AddressFamily.InterNetwork是指IPV4协议
                {
                    address = ip;
                    break;
                }
            }
            return address;
        }

        public static string ByteArrayToString(byte[] dataBytes)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dataBytes.Length; i++)
            {
                // Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives
                // "0A FF " with a trailing space.
                sb.Append(dataBytes[i].ToString("X2") + " ");
            }
            return sb.ToString();
        }


    }
}
