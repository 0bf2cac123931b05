// Stand-in for the game's servers (update server, game backend, game TCP socket), on loopback only.
// HTTP on port: GET serves the update files, POST / answers DataManager's commands. TCP on port+1
// echoes lines back. Port+2 is the Play Games room relay (RoomRelay).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Polenter.Serialization;
using PuppySharedData;

namespace StandIn
{
    public class StandInServer
    {
        private HttpListener _http;
        private TcpListener _tcp;
        private string _updates;
        private readonly Dictionary<string, PuppyUser> _users = new Dictionary<string, PuppyUser>();
        private readonly Dictionary<string, List<object>> _collections = new Dictionary<string, List<object>>();
        private readonly List<MessageAction> _messages = new List<MessageAction>();

        public void Start(int port)
        {
            _updates = Environment.GetEnvironmentVariable("ALTADOR_UPDATES_DIR")
                ?? Path.Combine(AppContext.BaseDirectory, "updates");
            _http = new HttpListener();
            _http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _http.Start();
            _tcp = new TcpListener(IPAddress.Loopback, port + 1);
            _tcp.Start();
            RoomRelay.Start(port + 2);
            Run(ServeHttp);
            Run(AcceptTcp);
        }

        public void Stop()
        {
            _http.Close();
            _tcp.Stop();
            RoomRelay.Stop();
        }

        private static void Run(ThreadStart loop)
        {
            new Thread(loop) { IsBackground = true }.Start();
        }

        // One request at a time, so the stores need no locks.
        private void ServeHttp()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] body = null;
                if (context.Request.HttpMethod == "POST")
                {
                    body = Encoding.UTF8.GetBytes(Backend(new StreamReader(context.Request.InputStream).ReadToEnd()));
                }
                else
                {
                    string file = Path.Combine(_updates, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                    if (File.Exists(file))
                    {
                        body = File.ReadAllBytes(file);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                }
                try
                {
                    if (body != null)
                    {
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        // The form field ActionSize holds a serialized Command; the answer is the serialized result or "fail".
        private string Backend(string form)
        {
            try
            {
                string data = null;
                foreach (string pair in form.Split('&'))
                {
                    string[] parts = pair.Split('=');
                    if (parts.Length == 2 && WebUtility.UrlDecode(parts[0]) == "ActionSize")
                    {
                        data = WebUtility.UrlDecode(parts[1]);
                    }
                }
                var serializer = new SharpSerializer();
                var command = (Command)serializer.Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(data)));
                object result = Execute(command.PuppyClass + "." + command.PuppyMethod, command.PuppyMethod, command.Parameters);
                if (result == null)
                {
                    return "fail";
                }
                var stream = new MemoryStream();
                serializer.Serialize(result, stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
            catch (Exception)
            {
                return "fail";
            }
        }

        private object Execute(string name, string method, object[] parameters)
        {
            switch (name)
            {
                case "PuppyUsers.Login":
                    return Login((string)parameters[1]);
                case "PuppyData.CreateEntity":
                case "PuppyData.UpdateEntity":
                case "PuppyData.DeleteEntity":
                    return Store(method, (string)parameters[0], parameters[1]);
                case "ScriptLoader.CompileAllScripts":
                    return "ok";
                case "PuppyScripts.Run":
                    return RunScript((string)parameters[0], (object[])parameters[1]);
                default:
                    return null;
            }
        }

        private PuppyUser Login(string deviceId)
        {
            PuppyUser user;
            if (!_users.TryGetValue(deviceId, out user))
            {
                user = new PuppyUser();
                user.Id = _users.Count + 1;
                user.Username = "Player" + user.Id;
                user.DeviceId = deviceId;
                _users[deviceId] = user;
            }
            return user;
        }

        private object Store(string method, string collectionName, object entity)
        {
            List<object> items;
            if (!_collections.TryGetValue(collectionName, out items))
            {
                items = _collections[collectionName] = new List<object>();
            }
            int index = items.FindIndex(item => SameEntity(item, entity));
            if (method == "DeleteEntity")
            {
                if (index >= 0)
                {
                    items.RemoveAt(index);
                }
            }
            else if (method == "UpdateEntity" && index >= 0)
            {
                items[index] = entity;
            }
            else
            {
                items.Add(entity);
            }
            return entity;
        }

        // Same type and equal Id property.
        private static bool SameEntity(object a, object b)
        {
            var id = a.GetType().GetProperty("Id");
            return a.GetType() == b.GetType() && id != null && Equals(id.GetValue(a, null), id.GetValue(b, null));
        }

        private object RunScript(string scriptName, object[] parameters)
        {
            if (scriptName != "AddMessageAction")
            {
                return null;
            }
            // MessageController passes { action, matchId } as the first parameter.
            object argument = parameters[0] is object[] ? ((object[])parameters[0])[0] : parameters[0];
            var message = (MessageAction)argument;
            _messages.Add(message);
            return message;
        }

        private void AcceptTcp()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Run(() => Echo(client));
            }
        }

        private static void Echo(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var reader = new StreamReader(client.GetStream());
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        writer.WriteLine(line);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
