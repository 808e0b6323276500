/*
 * A list view row: an id, a name, latitude and longitude, two colour strings and a font size.
 */
namespace LorvoNia.Helpers
{
    public class GovListViewClass
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public double Latit { get; set; }

        public double Longit { get; set; }
        public string BGColor { get; set; }
        public string FGColor { get; set; }

        public int FontSize { get; set; }
    }
}
