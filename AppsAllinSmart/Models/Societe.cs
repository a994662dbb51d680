/*
 * SQLite rows for a store and the rows it points to by integer keys, and
 * SocieteAllinsmartRMobileV1, which GetSocieteAvecListeArticles fills by following those keys one
 * Find at a time.
 */
using System.Collections.Generic;
using SQLite;

namespace AppsAllinSmart.Models
{
    public class SocieteAllinsmart
    {
        [PrimaryKey]
        public int societeAllinsmart_cle { get; set; }
        /// <summary>
        /// Points to Societe, which in turn points to Coord through coord_cle.
        /// </summary>
        public int societe_cle { get; set; }
        public int geolocalisation_cle { get; set; }
        public int metier_cle { get; set; }
        // The store's HTML.
        public string commentaire { get; set; }
    }

    public class SocieteAllinsmartStats
    {
        /// <summary>
        /// Same key as the store: one stats row per store, inserted with nbLectures 0 the first
        /// time the store is loaded.
        /// </summary>
        [PrimaryKey]
        public int societeAllinsmart_cle { get; set; }
        public int nbLectures { get; set; }
    }

    public class Societe
    {
        [PrimaryKey]
        public int societe_cle { get; set; }
        public int coord_cle { get; set; }
        public string enseigne { get; set; }
        /// <summary>
        /// Not a column; GetSocieteAvecListeArticles sets it from coord_cle after loading the row.
        /// </summary>
        [Ignore]
        public Coord coord { get; set; }
    }

    public class Coord
    {
        [PrimaryKey]
        public int coord_cle { get; set; }
        public string tel { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
    }

    public class Geolocalisation
    {
        [PrimaryKey]
        public int geolocalisation_cle { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
    }

    public class Metier
    {
        [PrimaryKey]
        public int metier_cle { get; set; }
        public string libelle { get; set; }
    }

    public class SocieteAllinsmartRMobileV1
    {
        public SocieteAllinsmart societeAllinsmart;
        public SocieteAllinsmartStats societeAllinsmartStats;
        public Geolocalisation geolocalisation;
        public List<Media> media;
        public Metier metier;
        public Societe societe;
    }
}
