using System.Net.Sockets;

namespace PuppyBackend
{
    public static class TcpClientSingleton
    {
        private static TcpClient _instance = null;

        public static TcpClient Client
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new TcpClient("203.0.113.10", 23000);
                    if(!_instance.Connected)
                    {
                        _instance.Connect("203.0.113.10", 23000);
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
                        _instance.Connect("203.0.113.10", 23000);
                    }
                }
                return _instance;
            }
        }
    }
}
