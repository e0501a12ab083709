// Stand-in for the game's online score server: a small console program that listens on the
// loopback address given on its command line, keeps the games sent to it while it runs, and
// answers each list request from them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using BrineRa.Games.Blobs;

namespace ScoreServer
{
    /// <summary>
    /// POST submit takes a finished game as a form (game, type, id, name, score, level, board);
    /// a game id already kept counts once. GET scores?type=&amp;range= answers the best ten of
    /// that type sent within the range (Daily: today, Weekly: the last 7 days, Monthly: this
    /// month, All) as XML, best first.
    /// </summary>
    public class Server
    {
        private const int ListLength = 10;
        private static readonly XmlSerializer listSerializer = new XmlSerializer(typeof(HighScoreList));
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

        private class Entry
        {
            internal string GameType;
            internal DateTime Sent;
            internal ScoreInfo Info;
        }

        public Server(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            Server server = new Server(prefix);
            server.Start();
            Console.WriteLine("Score server stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "POST" && path.EndsWith("/submit"))
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Submit(HttpUtility.ParseQueryString(body));
            }
            else if (context.Request.HttpMethod == "GET" && path.EndsWith("/scores"))
            {
                HighScoreList list = List(context.Request.QueryString["type"], context.Request.QueryString["range"], DateTime.UtcNow);
                context.Response.ContentType = "text/xml";
                listSerializer.Serialize(context.Response.OutputStream, list);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private void Submit(NameValueCollection form)
        {
            Entry entry = new Entry()
            {
                GameType = form["type"],
                Sent = DateTime.UtcNow,
                Info = new ScoreInfo()
                {
                    ID = form["id"],
                    Username = form["name"],
                    Score = long.Parse(form["score"]),
                    Level = int.Parse(form["level"]),
                    Board = int.Parse(form["board"]),
                },
            };
            string gameId = Guid.Parse(form["game"]).ToString();
            lock (entries)
            {
                if (!entries.ContainsKey(gameId))
                {
                    entries[gameId] = entry;
                }
            }
        }

        private HighScoreList List(string gameType, string range, DateTime now)
        {
            DateTime from;
            switch (range)
            {
                case "Daily": from = now.Date; break;
                case "Weekly": from = now.AddDays(-7); break;
                case "Monthly": from = new DateTime(now.Year, now.Month, 1); break;
                case "All": from = DateTime.MinValue; break;
                default: throw new ArgumentException("Unknown range " + range);
            }
            lock (entries)
            {
                return new HighScoreList()
                {
                    Scores = entries.Values.Where(entry => entry.GameType == gameType && entry.Sent >= from)
                        .OrderByDescending(entry => entry.Info.Score).Take(ListLength).Select(entry => entry.Info).ToList(),
                };
            }
        }
    }
}
