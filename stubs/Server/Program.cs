// Stand-in for the game's servers (update server, game backend, game TCP socket): the console entry.
// Runs on 127.0.0.1, port from ALTADOR_SERVER_PORT (default 8780), until standard input closes.
using System;

namespace StandIn
{
    public static class Program
    {
        public static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("ALTADOR_SERVER_PORT") ?? "8780");
            var server = new StandInServer();
            server.Start(port);
            Console.WriteLine("stand-in server on 127.0.0.1:" + port);
            while (Console.In.ReadLine() != null)
            {
            }
            server.Stop();
        }
    }
}
