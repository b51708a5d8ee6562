// Stand-in for the cross-marketing server that CrossMarketingManager posts to. It listens on
// 127.0.0.1:PORT; POST /get_url with the form field game_id answers the promoted game's image URL
// and store URL from games.json beside it, and it serves that image (a blank placeholder PNG).
// An unknown id answers 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class CrossMarketingServer
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
        Console.WriteLine("cross-marketing server on 127.0.0.1");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext(), port);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, int port)
    {
        string folder = AppContext.BaseDirectory, path = context.Request.Url.AbsolutePath;
        var games = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "games.json"))).RootElement.EnumerateArray().ToList();
        byte[] body = null;
        if (context.Request.HttpMethod == "POST" && path == "/get_url")
        {
            string id = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["game_id"];
            var game = games.FirstOrDefault(g => g.GetProperty("game_id").ToString() == id);
            if (game.ValueKind == JsonValueKind.Object)
            {
                context.Response.ContentType = "application/json";
                body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new
                {
                    game_img = "http://127.0.0.1:" + port + "/" + game.GetProperty("image").GetString(),
                    game_android_url = game.GetProperty("android_url").GetString()
                }));
            }
        }
        else if (context.Request.HttpMethod == "GET" && games.Any(g => "/" + g.GetProperty("image").GetString() == path))
        {
            context.Response.ContentType = "image/png";
            body = File.ReadAllBytes(Path.Combine(folder, path.Substring(1)));
        }
        context.Response.StatusCode = body == null ? 404 : 200;
        if (body != null) context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
