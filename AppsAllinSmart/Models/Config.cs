/*
 * Rows read by key through DBSqlite: a missing Config reads as an unsaved default, and a missing
 * Parametres is inserted with a new uid.
 */
using SQLite;

namespace AppsAllinSmart.Models
{
    public class Config
    {
        [PrimaryKey]
        public int config_cle { get; set; }
        public int bddSchemaVersion { get; set; }
        public string langue { get; set; }
    }

    public class Parametres
    {
        [PrimaryKey]
        public int parametres_cle { get; set; }
        public int? idProfil { get; set; }
        public bool hideSlide { get; set; }
        public string uid { get; set; }
    }
}
