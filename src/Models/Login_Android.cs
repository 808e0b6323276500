namespace LorvoNia.Models
{
    /// <summary>
    /// The user that XLogin_Android returns for a matching phone number and password.
    /// </summary>
    public class Login_Android
    {
        public string PhoneNo { get; set; }
        public string userPassword { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string Governarete { get; set; }
    }
}
