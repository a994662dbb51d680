/*
 * Carriers for the DBSqlite getters' results: each holds the loaded rows or assembled objects as
 * public fields and has no logic.
 */
using System.Collections.Generic;
using AppsAllinSmart.Models;

namespace AppsAllinSmart.Db.Responses
{
    public class GetConfig_Response
    {
        public Config config;
    }

    public class GetParametres_Response
    {
        public Parametres parametres;
    }

    public class GetSocieteAvecListeArticles_Response
    {
        public SocieteAllinsmartRMobileV1 societeAisRM;
        public List<ArticleAllinsmartRMobileV1> lstArticlesAisRM;
    }
}
