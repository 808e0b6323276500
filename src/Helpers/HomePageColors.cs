/*
 * One home page entry: id, subject text, two hex colour strings and an icon file name.
 */
namespace LorvoNia.Helpers
{
    public class HomePageColors
    {
        public int id { get; set; }
        public string subject { get; set; }
        public string myColor { get; set; }
        public string ForgroundColor { get; set; }
        public string Iconns { get; set; }
    }
}
