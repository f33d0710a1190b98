// Stand-in for the game's PHP score server, the IP-to-country service and the asset-bundle host:
// an HttpListener on 127.0.0.1, tables in memory, every reply computed from what was stored.
// Run alone: dotnet run --project stubs/GameServer -- --port 8099 [--country US] [--logos DIR]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class GameServer : IDisposable
{
    public sealed class ScoreRow { public string name, country, uniqueid; public float score; }

    readonly HttpListener listener = new HttpListener();
    readonly string country;
    readonly string logosDir;
    readonly Dictionary<string, Dictionary<string, ScoreRow>> scores = new Dictionary<string, Dictionary<string, ScoreRow>>();
    readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
    readonly Dictionary<string, string[]> messages = new Dictionary<string, string[]>();

    public int Port { get; private set; }
    public string Url { get { return "http://127.0.0.1:" + Port; } }

    /// <summary>Starts at once on 127.0.0.1; port 0 takes a free one.</summary>
    public GameServer(int port = 0, string country = "US", string logosDir = null)
    {
        this.country = country;
        this.logosDir = logosDir;
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        int port = 8099;
        string country = "US", logos = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--country") country = args[i + 1];
            if (args[i] == "--logos") logos = args[i + 1];
        }
        using (var server = new GameServer(port, country, logos))
        {
            Console.WriteLine("Game server stand-in on " + server.Url + " (set GAME_SERVER_URL=" + server.Url + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>The rows of a score table, best first.</summary>
    public ScoreRow[] Scores(string table)
    {
        lock (scores) return Table(scores, table).Values.OrderBy(r => r.score).ToArray();
    }

    /// <summary>The ids of the files stored in a table.</summary>
    public string[] FileIds(string table)
    {
        lock (scores) return Table(files, table).Keys.ToArray();
    }

    /// <summary>The 8 '#'-separated fields getBBMessage.php answers for a table.</summary>
    public void SetMessage(string table, params string[] fields)
    {
        lock (scores) messages[table] = fields;
    }

    public void Dispose()
    {
        try { listener.Close(); } catch (ObjectDisposedException) { }
    }

    static Dictionary<string, T> Table<T>(Dictionary<string, Dictionary<string, T>> tables, string name)
    {
        Dictionary<string, T> t;
        if (!tables.TryGetValue(name, out t)) tables[name] = t = new Dictionary<string, T>();
        return t;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        int status = 200;
        byte[] body;
        try
        {
            Dictionary<string, string> form = ReadForm(ctx.Request);
            string reply;
            lock (scores) status = Route(ctx.Request.Url.AbsolutePath, form, out reply, out body);
            if (body == null) body = Encoding.UTF8.GetBytes(reply ?? string.Empty);
        }
        catch (KeyNotFoundException e)
        {
            status = 400;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        ctx.Response.StatusCode = status;
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        var form = new Dictionary<string, string>();
        if (!request.HasEntityBody) return form;
        string text;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
            form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
        }
        return form;
    }

    static string Field(Dictionary<string, string> form, string name)
    {
        string v;
        if (!form.TryGetValue(name, out v)) throw new KeyNotFoundException("missing field: " + name);
        return v;
    }

    static string Format(float f) { return f.ToString(CultureInfo.InvariantCulture); }

    int Route(string path, Dictionary<string, string> form, out string reply, out byte[] body)
    {
        body = null;
        reply = string.Empty;
        string script = path.Substring(path.LastIndexOf('/') + 1);
        if (path.Contains("/bundles4/"))
        {
            reply = "Assets/Scenes/" + script + ".unity";
            return 200;
        }
        if (path.Contains("/logos/"))
        {
            string file = logosDir == null ? null : Path.Combine(logosDir, Path.GetFileName(script));
            if (file == null || !File.Exists(file)) { reply = "no logo"; return 404; }
            body = File.ReadAllBytes(file);
            return 200;
        }
        switch (script)
        {
            case "":
                return 200;
            case "json.gp":
                reply = "{\"geoplugin_countryCode\":\"" + country + "\"}";
                return 200;
            case "postScore_dinamic.php":
            {
                var row = new ScoreRow { name = Field(form, "name"), country = Field(form, "country"), uniqueid = Field(form, "uniqueid") };
                if (!float.TryParse(Field(form, "score"), NumberStyles.Float, CultureInfo.InvariantCulture, out row.score)) { reply = "bad score"; return 400; }
                string table = Field(form, "mytable");
                foreach (string t in new[] { table, "global_" + table })
                {
                    ScoreRow old;
                    if (!Table(scores, t).TryGetValue(row.uniqueid, out old) || row.score < old.score) Table(scores, t)[row.uniqueid] = row;
                }
                reply = "done";
                return 200;
            }
            case "getBestScore.php":
            {
                ScoreRow best = Table(scores, Field(form, "mytable")).Values.OrderBy(r => r.score).FirstOrDefault();
                reply = best == null ? "nil" : Format(best.score) + ":" + best.name + ":" + best.country + ":" + best.uniqueid;
                return 200;
            }
            case "getBestFewPlayersScore.php":
            {
                int limit;
                if (!int.TryParse(Field(form, "limit"), out limit)) { reply = "bad limit"; return 400; }
                var rows = Table(scores, Field(form, "mytable")).Values.OrderBy(r => r.score).Take(limit).ToArray();
                var sb = new StringBuilder(rows.Length.ToString());
                for (int i = 0; i < rows.Length; i++)
                    sb.Append("#" + (i + 1) + ":" + rows[i].name + ":" + Format(rows[i].score) + ":" + rows[i].country + ":" + rows[i].uniqueid);
                reply = sb.ToString();
                return 200;
            }
            case "getPlayerBestScore.php":
            {
                ScoreRow row;
                reply = Table(scores, Field(form, "mytable")).TryGetValue(Field(form, "uniqueid"), out row) ? Format(row.score) : "0";
                return 200;
            }
            case "deletePlayerScore.php":
                Table(scores, Field(form, "table")).Remove(Field(form, "dataid"));
                reply = "done";
                return 200;
            case "dbdataPHP.php":
            {
                string id = Field(form, "id");
                var table = Table(files, Field(form, "mytable"));
                string data;
                if (form.TryGetValue("data", out data))
                {
                    table[id] = data;
                    reply = "done";
                    return 200;
                }
                if (!table.TryGetValue(id, out data)) { reply = "no data for " + id; return 404; }
                reply = data;
                return 200;
            }
            case "deleteOnGhostData.php":
                Table(files, Field(form, "table")).Remove(Field(form, "dataid"));
                reply = "done";
                return 200;
            case "getBBMessage.php":
            {
                string[] fields;
                if (!messages.TryGetValue(Field(form, "mytable"), out fields)) fields = new[] { "0", "0", "0", "", "0", "", "", "" };
                reply = string.Join("#", fields);
                return 200;
            }
        }
        reply = "not found";
        return 404;
    }
}
