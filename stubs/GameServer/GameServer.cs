// Stands in for the game's server: form posts on 127.0.0.1 answered in UTF-8 CSV, players kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
    class Player
    {
        public int id;
        public string name;
        public float[] bestTime = { -1f, -1f, -1f, -1f };
    }

    readonly List<Player> playerList = new List<Player>();
    readonly HttpListener listener = new HttpListener();

    public static void Main(string[] args)
    {
        GameServer server = Start(int.Parse(args[0]));
        Console.WriteLine("game server on " + server.listener.Prefixes.First());
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Listens on 127.0.0.1 at the port until Stop.</summary>
    public static GameServer Start(int port)
    {
        GameServer server = new GameServer();
        server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.listener.Start();
        new Thread(server.Listen) { IsBackground = true }.Start();
        return server;
    }

    public void Stop() { listener.Close(); }

    void Listen()
    {
        while (listener.IsListening) {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            string answer;
            lock (playerList) {
                try { answer = Answer(context.Request.Url.AbsolutePath.TrimStart('/'), form); }
                catch (Exception) { answer = null; }
            }
            if (answer == null) context.Response.StatusCode = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
            context.Response.ContentType = "text/csv; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Time(float t) { return t.ToString(CultureInfo.InvariantCulture); }

    string Answer(string php, Dictionary<string, string> form)
    {
        Player player;
        switch (php) {
            case "regist.php":
                player = new Player { id = playerList.Count + 1, name = form["name"] };
                playerList.Add(player);
                return player.id + "\n";
            case "get_id_data.php":
                player = Find(form["id"]);
                if (player == null) return "";
                return player.id + "," + player.name + "," + string.Join(",", player.bestTime.Select(Time)) + "\n";
            case "get_ranking.php":
                int stage = int.Parse(form["stage"]) - 1;
                List<string> rows = playerList.Where(p => p.bestTime[stage] >= 0f).OrderBy(p => p.bestTime[stage])
                    .Take(5).Select(p => p.name + "," + Time(p.bestTime[stage])).ToList();
                while (rows.Count < 5) rows.Add(",-1");
                return string.Join("\n", rows) + "\n";
            case "update_hi_score.php":
                player = Find(form["id"]);
                float score = float.Parse(form["score"], CultureInfo.InvariantCulture);
                int index = int.Parse(form["stage"]) - 1;
                if (player == null || index < 0 || index > 3) return null;
                if (player.bestTime[index] < 0f || score < player.bestTime[index]) player.bestTime[index] = score;
                return "";
        }
        return null;
    }

    Player Find(string id) { return playerList.FirstOrDefault(p => p.id.ToString() == id); }
}
