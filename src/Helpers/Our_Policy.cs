/*
 * An id paired with one policy text string, usaPolicy.
 */
namespace LorvoNia.Helpers
{
    public class Our_Policy
    {
        public int id { get; set; }
        public string usaPolicy { get; set; }
    }
}
