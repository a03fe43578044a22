// A plain stand-in for the game's server (not the real server): the console entry point.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 7700;
            int udpPort = args.Length > 1 ? int.Parse(args[1]) : 7701;
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                quit.Set();
            };
            using (var server = new Server())
            {
                server.Start(tcpPort, udpPort);
                Console.WriteLine("GameServer stand-in listening on 127.0.0.1, TCP " + server.TcpPort + ", UDP " + server.UdpPort + " (Ctrl+C stops it)");
                quit.WaitOne();
            }
            return 0;
        }
    }
}
