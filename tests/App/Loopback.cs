using System.Net;
using System.Net.Sockets;

namespace Teldanor.Tests.App
{
    static class Loopback
    {
        /// <summary>A port on 127.0.0.1 that nothing listens on at the moment.</summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
