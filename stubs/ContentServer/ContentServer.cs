// Stand-in for the museum's content server: it answers every call that the app's WebService makes,
// from its data folder (update.json holds the cards, contents and file cards, each with its change
// Stamp; the other files are served by path). Votes and bookings are recorded and printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Quanetro.Stubs
{
    public class ContentServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDir;

        /// <summary>The maintenance setting: StatoManutenzione answers 1 while it is on.</summary>
        public bool Maintenance;
        public readonly List<string> Votes = new List<string>();
        public readonly List<string> Bookings = new List<string>();

        public ContentServer(string prefix, string dataDir)
        {
            listener.Prefixes.Add(prefix);
            this.dataDir = dataDir;
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    try { Answer(ctx); }
                    catch (Exception ex) { Console.Error.WriteLine(ex.Message); ctx.Response.StatusCode = 500; }
                    ctx.Response.Close();
                }
            });
        }

        public void Stop() => listener.Close();

        void Answer(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            string[] p = path.Split('/');
            if (path == "api/app/StatoManutenzione")
                Write(ctx, Maintenance ? "1" : "0");
            else if (p.Length == 5 && p[0] == "api" && p[3] == "getupdate")
                Write(ctx, GetUpdate(long.TryParse(p[4], out long last) ? last : 0));
            else if (p.Length >= 6 && p[0] == "api" && p[3] == "feedback")
            {
                lock (Votes) Votes.Add(p[4]);
                Console.WriteLine("vote: " + p[4]);
                Write(ctx, "OK");
            }
            else if (p.Length == 4 && p[0] == "api" && p[3] == "prenota" && ctx.Request.HttpMethod == "POST")
            {
                string booking = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                lock (Bookings) Bookings.Add(booking);
                Console.WriteLine("booking: " + booking);
                Write(ctx, "{}");
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(dataDir, path));
                if (!file.StartsWith(Path.GetFullPath(dataDir)) || !File.Exists(file))
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// The records whose Stamp is newer than lastupdate; lastcheck is the newest stamp sent.
        /// </summary>
        string GetUpdate(long lastupdate)
        {
            JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "update.json"))).AsObject();
            JsonObject result = new JsonObject();
            long lastcheck = lastupdate;
            foreach (string list in new[] { "schede", "schedec", "schedef" })
            {
                JsonArray newer = new JsonArray();
                foreach (JsonNode record in data[list].AsArray().Where(r => (long)r["Stamp"] > lastupdate))
                {
                    lastcheck = Math.Max(lastcheck, (long)record["Stamp"]);
                    newer.Add(record.DeepClone());
                }
                result[list] = newer;
            }
            result["lastcheck"] = lastcheck.ToString();
            return result.ToJsonString();
        }

        static void Write(HttpListenerContext ctx, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// ContentServer PREFIX [DATA_FOLDER] [--maintenance], e.g. ContentServer http://127.0.0.1:5080/
        /// </summary>
        public static void Main(string[] args)
        {
            string[] plain = args.Where(a => !a.StartsWith("--")).ToArray();
            var server = new ContentServer(plain[0], plain.Length > 1 ? plain[1] : Path.Combine(AppContext.BaseDirectory, "data"));
            server.Maintenance = args.Contains("--maintenance");
            server.Start();
            Console.WriteLine("content server on " + plain[0] + (server.Maintenance ? " (maintenance on)" : ""));
            Task.Delay(-1).Wait();
        }
    }
}
