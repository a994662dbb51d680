// Stand-in for the app's web service (not the real server): a small HttpListener on loopback that
// serves the snapshot database it was started with, and keeps the synchro data and the devices in
// memory. One line is printed per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using AppsAllinSmart.Models;
using SQLite;

namespace Webservice
{
    public class Serveur
    {
        public List<JsonElement> Synchros = new List<JsonElement>();
        public Dictionary<string, JsonElement> Devices = new Dictionary<string, JsonElement>();
        readonly HttpListener listener = new HttpListener();
        readonly string snapshot, url;

        public static void Main(string[] args)
        {
            var url = args.Length > 1 ? args[1] : "http://localhost:5080/";
            new Serveur(args[0], url);
            Console.WriteLine("listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        public Serveur(string snapshot, string url)
        {
            this.snapshot = snapshot;
            this.url = url;
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() => { while (true) Repondre(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        void Repondre(HttpListenerContext contexte)
        {
            var requete = contexte.Request;
            Console.WriteLine("server: " + requete.HttpMethod + " " + requete.Url.PathAndQuery);
            var corps = requete.HasEntityBody ? JsonDocument.Parse(requete.InputStream).RootElement : default;
            byte[] reponse;
            switch (requete.Url.AbsolutePath.Split('/').Last())
            {
                case "snapshot":
                    using (var db = new SQLiteConnection(snapshot))
                        reponse = JsonSerializer.SerializeToUtf8Bytes(new { version = db.Find<Config>(1).bddSchemaVersion, uri = url + "snapshot.db3" });
                    break;
                case "snapshot.db3":
                    reponse = File.ReadAllBytes(snapshot);
                    break;
                case "synchro":
                    Synchros.Add(corps);
                    reponse = JsonSerializer.SerializeToUtf8Bytes(corps.GetProperty("societesStats").GetArrayLength() + corps.GetProperty("articlesStats").GetArrayLength());
                    break;
                case "device":
                    Devices[corps.GetProperty("appInfos").GetProperty("uid").GetString()] = corps;
                    reponse = JsonSerializer.SerializeToUtf8Bytes(Devices.Count);
                    break;
                default:
                    contexte.Response.StatusCode = 404;
                    reponse = new byte[0];
                    break;
            }
            contexte.Response.OutputStream.Write(reponse);
            contexte.Response.Close();
        }
    }
}
