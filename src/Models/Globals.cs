/*
 * Static state shared across the app: the profile list, the universe and category filter keys for
 * offers and stores, and the flags telling which lists to rebuild.
 */
using System.Collections.Generic;

namespace Android_nl.Models
{
    public class Globals
    {
        [System.Flags]
        public enum FilterFlags { Aucun = 0 }

        public class Profil
        {
            public int domainKey;
            public string connectionKey;
        }

        // StartActivity always takes profile 0.
        public static List<Profil> listProfils = new List<Profil> { new Profil { domainKey = 1, connectionKey = "nl" } };

        // Filters, made by StartActivity when null.
        public static List<int> OfferUniverseKeys = null;
        public static List<int> StoreUniverseKeys = null;
        public static List<int> OfferCategoryKeys = null;
        public static List<int> StoreCategoryKeys = null;

        /// <summary>
        /// Aucun (0) means nothing to rebuild.
        /// </summary>
        public static FilterFlags RebuildOffers = FilterFlags.Aucun;
        public static FilterFlags RebuildStores = FilterFlags.Aucun;
    }
}
