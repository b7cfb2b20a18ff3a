// Drives the example's scenes by touches, as a player would, with a fresh save for each test.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly Runner run = new Runner();
    protected readonly StringWriter log = new StringWriter();
    protected GameServer server;

    static Play() { Scenes.AddAll(); }

    protected Play()
    {
        PlayerPrefs.folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        Time.timeScale = 1f;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        if (server != null) server.Stop();
    }

    /// <summary>A free port of this machine, where nothing listens yet.</summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>An address of this machine where no server listens, so every request fails.</summary>
    protected static string NoServerUrl() { return "http://127.0.0.1:" + FreePort() + "/"; }

    protected void StartServer()
    {
        int port = FreePort();
        server = GameServer.Start(port);
        Scenes.url = "http://127.0.0.1:" + port + "/";
    }

    /// <summary>A form posted straight to the server, as another player's game would.</summary>
    protected static string Post(string php, params string[] pairs)
    {
        var form = new System.Collections.Generic.Dictionary<string, string>();
        for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
        using var client = new System.Net.Http.HttpClient();
        return client.PostAsync(Scenes.url + php, new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    protected static GameObject Obj(string path)
    {
        return Engine.GetObjects().First(o => o.activeInHierarchy && (Runner.PathOf(o) == path || Runner.PathOf(o).EndsWith("/" + path)));
    }
    protected static T Get<T>(string path) where T : class { return Obj(path).GetComponent<T>(); }

    protected void Tap(string path)
    {
        Vector3 p = Obj(path).transform.position;
        run.Tap(p.x, p.y);
    }

    /// <summary>Runs frames until the condition holds, giving the server time to answer.</summary>
    protected bool WaitFor(Func<bool> cond, int frames = 600)
    {
        for (int i = 0; i < frames && !cond(); i++) {
            run.Wait(1);
            Thread.Sleep(5);
        }
        return cond();
    }

    /// <summary>How many printed lines start so, e.g. "se GetJewel " whatever the volume.</summary>
    protected int Count(string start) { return Lines().Count(l => l.StartsWith(start)); }

    protected string[] Lines() { return log.ToString().Split('\n').Select(l => l.Trim()).ToArray(); }

    protected static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
}
