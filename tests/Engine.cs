// Test helpers: a fresh engine and data folder for each test, and one stand-in server on loopback.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    static StandIn.StandInServer server;
    public static int ServerPort { get; private set; }

    protected EngineTest()
    {
        EngineLoop.Reset();
        UnityEngine.Debug.Quiet = Environment.GetEnvironmentVariable("ALTADOR_TEST_LOG") != "1";
        Settings.DataFolder = Path.Combine(Path.GetTempPath(), "altador-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.Load();
    }

    /// <summary>The host's game with its scene builders, started at a scene (the server runs too).</summary>
    protected static void StartGame(string scene, string platform = "Dummy")
    {
        StartServer();
        Host.Game.Setup(platform, scene);
    }

    /// <summary>Starts the stand-in server once (HTTP, TCP socket and relay on three free ports in a row).</summary>
    protected static void StartServer()
    {
        if (server == null)
        {
            int port = FreePorts();
            server = new StandIn.StandInServer();
            server.Start(port);
            ServerPort = port;
            Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("ALTADOR_TCP_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("ALTADOR_TCP_PORT", (port + 1).ToString());
        }
        Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + ServerPort);
    }

    /// <summary>Forgets the static fields of these types, as a new process would not have them.</summary>
    protected static void ForgetStatics(params Type[] types)
    {
        foreach (Type t in types)
        {
            foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            }
        }
    }

    protected static int FreePorts()
    {
        var random = new System.Random();
        while (true)
        {
            int port = random.Next(20000, 60000);
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    var probe = new TcpListener(IPAddress.Loopback, port + i);
                    probe.Start();
                    probe.Stop();
                }
                return port;
            }
            catch (SocketException)
            {
            }
        }
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }
}
