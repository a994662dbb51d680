/*
 * SQLite rows for articles and what hangs off them, linked only by integer keys that
 * GetSocieteAvecListeArticles follows with one lookup each, plus ArticleAllinsmartRMobileV1, which
 * gathers those rows for one article.
 */
using System.Collections.Generic;
using SQLite;

namespace AppsAllinSmart.Models
{
    public class ArticleAllinsmart
    {
        [PrimaryKey]
        public int articleAllinsmart_cle { get; set; }
        public int societeAllinsmart_cle { get; set; }
        public int categorieAllinSmart_cle { get; set; }
        public int universAllinSmart_cle { get; set; }
        /// <summary>
        /// The int value of a DBSqlite.TypeArticle.
        /// </summary>
        public int type { get; set; }
        public string titre { get; set; }
        public string resume { get; set; }
    }

    public class ArticleAllinsmartStats
    {
        [PrimaryKey]
        public int articleAllinsmart_cle { get; set; }
        public int nbLectures { get; set; }
        public bool bFavori { get; set; }
        public bool bALire { get; set; }
    }

    public class CategorieAllinSmart
    {
        [PrimaryKey]
        public int categorieAllinSmart_cle { get; set; }
        public string libelle { get; set; }
    }

    public class UniversAllinSmart
    {
        [PrimaryKey]
        public int universAllinSmart_cle { get; set; }
        public string libelle { get; set; }
    }

    // A store's media has no article (0); an Image64 media holds its picture base64-encoded in uri.
    public class Media
    {
        /// <summary>
        /// Insert leaves the key to SQLite and sets the property to the assigned value.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int media_cle { get; set; }
        public int societeAllinsmart_cle { get; set; }
        public int articleAllinsmart_cle { get; set; }
        /// <summary>
        /// The int value of a DBSqlite.TypeMedia.
        /// </summary>
        public int type { get; set; }
        public string uri { get; set; }
    }

    public class ArticleAllinsmartRMobileV1
    {
        public ArticleAllinsmart articleAllinsmart;
        public ArticleAllinsmartStats articleAllinsmartStats;
        public CategorieAllinSmart categorieAllinSmart;
        public UniversAllinSmart universAllinSmart;
        public List<Media> media;
    }
}
