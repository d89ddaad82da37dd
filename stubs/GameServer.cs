// Stand-in for the game's online server (the highscore list and the wall): an HTTP server on a
// loopback port, which the game's WWW reaches through the http_proxy setting.
// A request whose ak does not match the app key gets an empty body, as a wrong key would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    private const string INNER = "##inner##";
    private const string OUTER = "##outer##";

    private readonly string appKey;
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    /// <summary>
    /// The list's rows as name, chapter, level, steps, best first.
    /// </summary>
    public readonly List<string[]> highscores = new List<string[]>();

    /// <summary>
    /// The wall's posts as id, name, title, text, "YYYY-MM-DD hh:mm:ss", oldest first.
    /// </summary>
    public readonly List<string[]> posts = new List<string[]>();

    public GameServer(string appKey)
    {
        this.appKey = appKey;
    }

    /// <summary>
    /// Starts listening and returns the address to set as http_proxy.
    /// </summary>
    public string Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                if (requestLine == null)
                    continue;
                string body;
                lock (posts)
                    body = Answer(new Uri(new Uri("http://localhost"), requestLine.Split(' ')[1]));
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                    + bytes.Length + "\r\nConnection: close\r\n\r\n"));
                stream.Write(bytes);
            }
        }
    }

    private string Answer(Uri uri)
    {
        var query = HttpUtility.ParseQueryString(uri.Query);
        string page = query["page"], nocache = query["nocache"], ak = query["ak"];
        switch (uri.AbsolutePath + " " + query["action"])
        {
            case "/highscore_v3/ read":
                if (ak != Md5(page + appKey + nocache))
                    return string.Empty;
                // The place is counted within the page.
                return string.Join(OUTER, Page(highscores, int.Parse(page), 20).Select((row, i) => (i + 1) + INNER + string.Join(INNER, row)));
            case "/wall/ read":
                if (ak != Md5(page + appKey + nocache))
                    return string.Empty;
                return string.Join(OUTER, Page(Enumerable.Reverse(posts).ToList(), int.Parse(page), 10).Select(post => string.Join(INNER, post)));
            case "/wall/ write":
                if (ak != Md5(nocache + query["name"] + appKey))
                    return string.Empty;
                posts.Add(new[] { (posts.Count + 1).ToString(), query["name"], query["title"], query["text"], DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
                return "1";
            default:
                return string.Empty;
        }
    }

    private static IEnumerable<string[]> Page(List<string[]> rows, int page, int size)
    {
        return rows.Skip((page - 1) * size).Take(size);
    }

    private static string Md5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
