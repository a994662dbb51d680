namespace AppsAllinSmart.ModelsWebservices
{
    public class AppInfos
    {
        public string os { get; set; }
        public string osVersion { get; set; }
        public string appli { get; set; }
        public string appliVersion { get; set; }
        public string appliBuild { get; set; }
        public string misc { get; set; }
        public string uid { get; set; }
        public string language { get; set; }
    }

    // The server's current database: its schema version and where to download it.
    public class Snapshot
    {
        public int version { get; set; }
        public string uri { get; set; }
    }
}
