/*
 * A plain model that holds a single text value.
 */
namespace LorvoNia.Models
{
    public class Item
    {
        public string Text { get; set; }
    }
}
