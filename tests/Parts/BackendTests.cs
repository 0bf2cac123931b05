// J30: the backend client posts its commands to the stand-in server and reads the answers back.
using System.Net.Sockets;
using PuppyBackend;
using PuppyBackend.Data;
using PuppyBackend.Users;
using PuppySharedData;
using UnityEngine;
using Xunit;

public class BackendTests : EngineTest
{
    [Fact]
    public void SilentLoginGivesTheSameUserForTheDevice()
    {
        // StartServer supplies the server these backend calls are answered by.
        StartServer();
        var backend = new GameObject("Backend");
        backend.AddComponent<PuppyBackend.Util.ScriptManager>();
        var users = backend.AddComponent<PuppyUsers>();
        bool? first = null, second = null;

        // Me is kept from the first login, so the second login on the same device can be checked
        // to give the same user id.
        users.SilentAuthenticate(ok => first = ok);
        Assert.True(EngineLoop.RunUntil(() => first != null, 5));
        PuppyUser me = PuppyUsers.Me;
        users.SilentAuthenticate(ok => second = ok);
        Assert.True(EngineLoop.RunUntil(() => second != null, 5));

        Assert.True(first.Value && second.Value);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, PuppyUsers.Me.DeviceId);
        Assert.Equal(me.Id, PuppyUsers.Me.Id);
    }

    [Fact]
    public void LoginWithoutServerCallsBackFalse()
    {
        // Points the client at a port from FreePorts where no server is started, so the login has
        // nothing to connect to.
        System.Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + FreePorts());
        var users = new GameObject("Backend").AddComponent<PuppyUsers>();
        bool? result = null;

        users.SilentAuthenticate(ok => result = ok);

        Assert.True(EngineLoop.RunUntil(() => result != null, 5));
        Assert.False(result.Value);
    }

    [Fact]
    public void LoginAnsweredByAnErrorPageCallsBackFalse()
    {
        int port = FreePorts();
        var listener = new System.Net.HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // BeginGetContext is called once, so only the first request gets this 502 answer with an
        // HTML page.
        listener.BeginGetContext(r =>
        {
            var context = listener.EndGetContext(r);
            byte[] page = System.Text.Encoding.UTF8.GetBytes("<html><body>Bad Gateway</body></html>");
            context.Response.StatusCode = 502;
            context.Response.OutputStream.Write(page, 0, page.Length);
            context.Response.Close();
        }, null);
        System.Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + port);
        var users = new GameObject("Backend").AddComponent<PuppyUsers>();
        bool? result = null;

        users.SilentAuthenticate(ok => result = ok);

        Assert.True(EngineLoop.RunUntil(() => result != null, 5));
        Assert.False(result.Value);
        listener.Stop();
    }

    [Fact]
    public void CreatedEntityComesBack()
    {
        StartServer();
        var data = new GameObject("Backend").AddComponent<PuppyData>();
        object created = null;

        // Creates a MessageAction in the messages collection; the callback receives the server's
        // answer as an object, which is checked to be a MessageAction with the same text.
        data.CreateEntity(new MessageAction { MessageActionId = 3, Message = "gg" }, "messages", e => created = e);

        Assert.True(EngineLoop.RunUntil(() => created != null, 5));
        Assert.Equal("gg", Assert.IsType<MessageAction>(created).Message);
    }

    [Fact]
    public void TcpClientConnectsToTheGameSocket()
    {
        StartServer();
        TcpClient client = TcpClientSingleton.Client;
        Assert.True(client.Connected);
        // Two reads of Client give the same object.
        Assert.Same(client, TcpClientSingleton.Client);

        client.Close();
        // After Close, Client is expected to give a connected client again.
        Assert.True(TcpClientSingleton.Client.Connected);
    }
}
