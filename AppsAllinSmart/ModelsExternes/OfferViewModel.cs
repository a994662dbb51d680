/*
 * A plain holder of one offer's display values and its favourite and to-read flags, with no
 * behaviour of its own.
 */
namespace AppsAllinSmart.ModelsExternes
{
    public class OfferViewModel
    {
        public int Id { get; set; }
        public int Picto { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Store { get; set; }
        public string UriMedia { get; set; }
        public bool bFavorite { get; set; }
        public bool bToRead { get; set; }
    }
}
