/*
 * Lazily provides one shared TcpClient whose host and port come from the ALTADOR_TCP_HOST and
 * ALTADOR_TCP_PORT environment variables, with built-in fallbacks. When the held client reports
 * that it is no longer connected, it is replaced with a new connection.
 */
using System.Net.Sockets;

namespace PuppyBackend
{
    public static class TcpClientSingleton
    {
        private static TcpClient _instance = null;
        private static readonly string Host = System.Environment.GetEnvironmentVariable("ALTADOR_TCP_HOST") ?? "203.0.113.10";
        /// <summary>
        /// int.Parse throws during static initialization if the variable holds a non-numeric value.
        /// </summary>
        private static readonly int Port = int.Parse(System.Environment.GetEnvironmentVariable("ALTADOR_TCP_PORT") ?? "23000");

        public static TcpClient Client
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new TcpClient(Host, Port);
                    if(!_instance.Connected)
                    {
                        _instance.Connect(Host, Port);
                    }
                }
                else
                {
                    if(_instance.Connected)
                    {
                        return _instance;
                    }
                    else
                    {
                        _instance = new TcpClient(Host, Port);
                    }
                }
                return _instance;
            }
        }
    }
}
