namespace LorvoNia.Models
{
    /// <summary>
    /// One row of a place list; the first row of a first page is the header, whose Gov is "Header".
    /// </summary>
    public class CatogariesMobile
    {
        public int id { get; set; }
        public string subject { get; set; }
        public string Gov { get; set; }
    }
}
