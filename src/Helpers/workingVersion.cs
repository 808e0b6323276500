/*
 * Pairs a numeric id with a version identifier string.
 */
namespace LorvoNia.Helpers
{
   public class workingVersion
    {
        public int id { get; set; }
        public string workingVersionID { get; set; }
    }
}
