namespace LorvoNia.Models
{
    /// <summary>
    /// A list row with the colours it is drawn in.
    /// </summary>
    public class CatogariesMobileColor
    {
        public int id { get; set; }
        public string subject { get; set; }
        public string Gov { get; set; }
        public string mColor { get; set; }
        public string forColor { get; set; }
    }
}
