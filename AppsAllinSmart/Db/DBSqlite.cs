/*
 * Wraps one SQLite connection for the app's local data and one HttpClient for its web service.
 * CreateInstance must run first: it creates the tables and stores the object that GetInstance
 * returns. That value is null before then and again after CloseInstance, which also closes the
 * connection. The getters look rows up by primary key and insert a Parametres or store stats row
 * the first time one is asked for, so reads can write. The RC_ methods need WsInit to have made
 * the client; they send JSON through Json and read the answer through Appel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

using AppsAllinSmart.Db.Responses;
using AppsAllinSmart.Models;
using AppsAllinSmart.ModelsWebservices;
using SQLite;

namespace AppsAllinSmart.Db
{
    // The app's local database, one shared instance, and its web service client.
    public class DBSqlite
    {
        /// <summary>
        /// Stored in ArticleAllinsmart.type as its int value, SiteAutres 0 and Avantages 1, which
        /// is what GetSocieteAvecListeArticles compares after casting.
        /// </summary>
        public enum TypeArticle { SiteAutres, Avantages }

        [Flags]
        public enum SortFlags { SocieteNomUp = 1, ArticleTitreUp = 2 }

        public enum TypeMedia { Image64 }

        [Flags]
        public enum SynchroFlags { }

        // The web service's base address.
        public static string WsBaseAddress = "http://localhost:5080/";

        private static DBSqlite instance = null;
        private SQLiteConnection db;
        private HttpClient ws;

        /// <summary>
        /// Read at call time by RC_RegisterDevice, which sends it and appInfos under their own
        /// names, as null when unset.
        /// </summary>
        public int? domaineCle;
        public AppInfos appInfos;

        // Creates the missing tables and becomes the shared instance.
        public static DBSqlite CreateInstance(SQLiteConnection connection, string path, bool bReadOnly)
        {
            connection.CreateTables(CreateFlags.None, typeof(Config), typeof(Parametres), typeof(SocieteAllinsmart), typeof(SocieteAllinsmartStats),
                typeof(Societe), typeof(Coord), typeof(Geolocalisation), typeof(Metier), typeof(ArticleAllinsmart), typeof(ArticleAllinsmartStats),
                typeof(CategorieAllinSmart), typeof(UniversAllinSmart), typeof(Media));
            instance = new DBSqlite { db = connection };
            return instance;
        }

        public static DBSqlite GetInstance()
        {
            return instance;
        }

        public void CloseInstance(bool bCommit, bool bClose, bool bClearInstance)
        {
            db.Close();
            instance = null;
        }

        // A fresh database has no Config row yet: it answers schema version 0.
        public GetConfig_Response GetConfig(int config_cle)
        {
            // The fallback row is not inserted, so each call on a fresh database returns a new
            // Config with langue null.
            return new GetConfig_Response { config = db.Find<Config>(config_cle) ?? new Config { config_cle = config_cle } };
        }

        // The row is made once, with a new device uid, and kept.
        public GetParametres_Response GetParametres(int parametres_cle)
        {
            // The first call inserts the row; later calls return the saved one and so the same
            // uid.
            Parametres parametres = db.Find<Parametres>(parametres_cle);
            if (parametres == null)
            {
                parametres = new Parametres { parametres_cle = parametres_cle, uid = Guid.NewGuid().ToString() };
                db.Insert(parametres);
            }
            return new GetParametres_Response { parametres = parametres };
        }

        public void SetParametres(Parametres parametres)
        {
            db.InsertOrReplace(parametres);
        }

        // The store with its société, coordinates, medias and stats (made when it has none), and its
        // articles of the listed types only, each with its medias and stats.
        public GetSocieteAvecListeArticles_Response GetSocieteAvecListeArticles(int societeAllinsmart_cle, List<TypeArticle> types, SortFlags tri, bool bAvecMedias)
        {
            // The store and its Societe row must exist: Find gives null for an unknown key, and
            // reading a member of that null then throws NullReferenceException.
            SocieteAllinsmart societeAllinsmart = db.Find<SocieteAllinsmart>(societeAllinsmart_cle);
            Societe societe = db.Find<Societe>(societeAllinsmart.societe_cle);
            // coord is not a column, so it is filled here from coord_cle; it stays null when that
            // Coord row is missing.
            societe.coord = db.Find<Coord>(societe.coord_cle);
            SocieteAllinsmartStats stats = db.Find<SocieteAllinsmartStats>(societeAllinsmart_cle);
            if (stats == null)
            {
                stats = new SocieteAllinsmartStats { societeAllinsmart_cle = societeAllinsmart_cle };
                db.Insert(stats);
            }

            // The column holds ints, so the enum values are cast before the query; for types
            // [Avantages] only rows with type 1 match, and an empty list matches no article.
            List<int> listeTypes = types.Select(t => (int)t).ToList();
            // SortFlags.ArticleTitreUp: the articles by title.
            var articles = db.Table<ArticleAllinsmart>().Where(a => a.societeAllinsmart_cle == societeAllinsmart_cle && listeTypes.Contains(a.type))
                .OrderBy(a => a.titre);

            // ToList runs the article query first, so the lookups inside Select run in memory, one
            // per article and table. A missing article stats row stays null, unlike the store's.
            // Store medias are those with article key 0; article medias match on the article key
            // alone.
            return new GetSocieteAvecListeArticles_Response
            {
                societeAisRM = new SocieteAllinsmartRMobileV1
                {
                    societeAllinsmart = societeAllinsmart,
                    societeAllinsmartStats = stats,
                    geolocalisation = db.Find<Geolocalisation>(societeAllinsmart.geolocalisation_cle),
                    media = db.Table<Media>().Where(m => m.societeAllinsmart_cle == societeAllinsmart_cle && m.articleAllinsmart_cle == 0).ToList(),
                    metier = db.Find<Metier>(societeAllinsmart.metier_cle),
                    societe = societe
                },
                lstArticlesAisRM = articles.ToList().Select(a => new ArticleAllinsmartRMobileV1
                {
                    articleAllinsmart = a,
                    articleAllinsmartStats = db.Find<ArticleAllinsmartStats>(a.articleAllinsmart_cle),
                    categorieAllinSmart = db.Find<CategorieAllinSmart>(a.categorieAllinSmart_cle),
                    universAllinSmart = db.Find<UniversAllinSmart>(a.universAllinSmart_cle),
                    media = db.Table<Media>().Where(m => m.articleAllinsmart_cle == a.articleAllinsmart_cle).ToList()
                }).ToList()
            };
        }

        public void Statistiques_IncNbLectures(SocieteAllinsmartStats stats)
        {
            // Update writes by primary key, so the row must already exist, as
            // GetSocieteAvecListeArticles ensures; the passed object is changed too.
            stats.nbLectures++;
            db.Update(stats);
        }

        public void WsInit(bool bJson)
        {
            ws = new HttpClient { BaseAddress = new Uri(WsBaseAddress) };
        }

        public Task<Snapshot> RC_GetSnapshot(int? domaineCle)
        {
            // The parameter hides the field of that name; a null key concatenates as empty text,
            // so the query ends in domaineCle= with no value.
            return Appel<Snapshot>(ws.GetAsync("snapshot?domaineCle=" + domaineCle));
        }

        // Sends the device's own data (read counts, favourites, to read) with its uid, so that it is
        // not lost when the database file is replaced; answers how many rows the server took.
        public Task<int?> RC_Synchro(int domainKey, string connectionKey, SynchroFlags flags, int taille1, int taille2, int taille3,
            int taille4, int taille5, int taille6, int taille7, bool bUserData)
        {
            // Member names come from the expressions, so the uid goes out as uid and the sizes as
            // the array tailles; reading the uid inserts a Parametres row with a new uid if none
            // exists yet.
            return Appel<int?>(ws.PostAsync("synchro", Json(new
            {
                domainKey,
                connectionKey,
                flags,
                tailles = new[] { taille1, taille2, taille3, taille4, taille5, taille6, taille7 },
                GetParametres(0).parametres.uid,
                societesStats = db.Table<SocieteAllinsmartStats>().ToList(),
                articlesStats = db.Table<ArticleAllinsmartStats>().ToList()
            })));
        }

        // Answers how many devices the server knows.
        public Task<int?> RC_RegisterDevice(bool bPush)
        {
            return Appel<int?>(ws.PostAsync("device", Json(new { appInfos, domaineCle })));
        }

        private static StringContent Json(object contenu)
        {
            return new StringContent(JsonSerializer.Serialize(contenu), Encoding.UTF8, "application/json");
        }

        // Null when the server does not answer.
        private static async Task<T> Appel<T>(Task<HttpResponseMessage> requete)
        {
            // Awaiting inside the try catches failures of a request started by the caller.
            // EnsureSuccessStatusCode throws HttpRequestException on a non-success status, so that
            // too gives default(T), which is null for Snapshot and int?. Other exceptions, such as
            // a JsonException for a body that does not fit T, reach the caller.
            try
            {
                HttpResponseMessage reponse = await requete;
                return JsonSerializer.Deserialize<T>(await reponse.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
            }
            catch (HttpRequestException)
            {
                return default(T);
            }
        }
    }
}
