/*
 * Carries one category entry's values. LanviFen.NewCatogaryShort sends every property as a URL
 * path segment.
 */
namespace LorvoNia.Helpers
{
  public  class CatogryAPI
    {
        public int CatogryId { get; set; }
        public string PhoneNo { get; set; }
        public string subject { get; set; }
        public string Governarate { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Details { get; set; }
    }
}
