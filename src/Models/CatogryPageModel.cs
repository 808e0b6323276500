namespace LorvoNia.Models
{
    /// <summary>
    /// One place with its details and coordinates; active_or_not is 0 while waiting, 1 when
    /// approved and 99 when deleted.
    /// </summary>
    public class CatogryPageModel
    {
        public int id { get; set; }
        public int CatogryId { get; set; }
        public int active_or_not { get; set; }
        public string subject { get; set; }
        public string Details { get; set; }
        public string Governarate { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
}
