/*
 * Account record: a numeric id plus user id, password, user name and user type strings.
 */
namespace LorvoNia.Helpers
{
   public class User_Login
    {
        public int id { get; set; }
        public string UserID { get; set; }
        public string uPassword { get; set; }
        public string UserName { get; set; }
        public string  UserType { get; set; }
    }
}
