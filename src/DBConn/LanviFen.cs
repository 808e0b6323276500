/*
 * Calls the portal's web API with HTTP GET and turns each reply into app objects or a raw string.
 * Each method builds its URL from Settings.PortalUrl, which is read again on every call, plus
 * values escaped with Uri.EscapeDataString. It then reads the body through the one shared
 * HttpClient. Errors inside the try blocks are absorbed rather than thrown: list and object
 * lookups return null, the count lookup returns 0, the write-style calls return the exception text
 * and GetMaxIDCount returns fixed values. NewUser and ChangePassword also broadcast "Hide Message"
 * through MessagingCenter once their request ends, on both the success and the failure path.
 */
using LorvoNia.Helpers;
using LorvoNia.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorvoNia.DBConn
{
    public static class LanviFen
    {
        /// <summary>
        /// Shared by every method. A request that runs past 30 seconds is cancelled, and that
        /// cancellation lands in the method's catch block like any other failure.
        /// </summary>
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// Downloads the home page entries as JSON. A failed request, timeout or parse returns null
        /// instead of the empty list, so callers must test for null.
        /// </summary>
        public async static Task<List<HomePageColors>> homePageData()
        {
            var url_ = $"{Settings.PortalUrl}/api/XHomePage?key=YOUR_API_KEY";
            List<HomePageColors> __retval = new List<HomePageColors>();
            try
            {
                var url = new Uri(url_);
                __retval = JsonConvert.DeserializeObject<List<HomePageColors>>(await client.GetStringAsync(url));
                
            }
            catch (Exception ex)
            {
                ex.ToString();
                return null;
            }

            return __retval;
        }
        /// <summary>
        /// Expects the body to be a single integer. Any failure, including a body Convert.ToInt32
        /// cannot parse such as "abc", yields 0, so a result of 0 can also mean the call failed.
        /// </summary>
        public async static Task<int> GetCatogaryMAx(string CatogaryID)
        {
            // A null CatogaryID makes EscapeDataString throw while this string is built, before
            // the try, so that exception reaches the caller.
            var url_ = $"{Settings.PortalUrl}/api/XGetMaxCatogory?key=YOUR_API_KEY&CatogaryID={Uri.EscapeDataString(CatogaryID)}";
            try
            {
                var url = new Uri(url_);
                 return(Convert.ToInt32(await client.GetStringAsync(url)));

            }
            catch (Exception)
            {
                return 0;
            }

            
        }
        /// <summary>
        /// Sends maxCount as the Location query parameter of the counts endpoint. Returns null on
        /// any failure.
        /// </summary>
        public async static Task<List<CatogariesMobile>> DetailsPage(string id, int maxCount)
        {
            var url_ = $"{Settings.PortalUrl}/api/XDetailPagesCounts?key=YOUR_API_KEY&id={Uri.EscapeDataString(id)}&Location={maxCount}";
            List<CatogariesMobile> __retval = new List<CatogariesMobile>();
            try
            {
                var url = new Uri(url_);
                __retval = JsonConvert.DeserializeObject<List<CatogariesMobile>>(await client.GetStringAsync(url));

            }
            catch (Exception)
            {
                return null;
            }

            return __retval;
        }   
        /// <summary>
        /// Same request shape as DetailsPage, but it targets XDetailPages and passes Location
        /// directly. Also returns null on failure.
        /// </summary>
        public async static Task<List<CatogariesMobile>> UpdateDetailsPage(string id, int Location)
        {
            var url_ = $"{Settings.PortalUrl}/api/XDetailPages?key=YOUR_API_KEY&id={Uri.EscapeDataString(id)}&Location={Location}";
            List<CatogariesMobile> __retval = new List<CatogariesMobile>();
            try
            {
                var url = new Uri(url_);
                __retval = JsonConvert.DeserializeObject<List<CatogariesMobile>>(await client.GetStringAsync(url));

            }
            catch (Exception)
            {
                return null;
            }

            return __retval;
        }
        /// <summary>
        /// Sends the phone number and password as path segments after the key. VerifiyLogin,
        /// NewUser and ChangePassword all use the XLogin_Android route and differ only in how many
        /// segments follow the key: two, four and three. Returns the parsed Login_Android, or null
        /// on failure.
        /// </summary>
        public async static Task<Login_Android> VerifiyLogin(string _phoneNo, string _password)
        {
            Login_Android __retval = new Login_Android();
            var url_ = $"{Settings.PortalUrl}/api/XLogin_Android/YOUR_API_KEY/{Uri.EscapeDataString(_phoneNo)}/{Uri.EscapeDataString(_password)}";
            try
            {
                var url = new Uri(url_);
                __retval = JsonConvert.DeserializeObject<Login_Android>(await client.GetStringAsync(url));
               
            }
            catch (Exception ex)
            {
                ex.ToString();
                return null;
            }
            
            return __retval;
        }  
        /// <summary>
        /// Puts every field of the item into the URL path. CatogryId is an int and goes in
        /// unescaped. The six string fields must be non-null, because the URL is built before the
        /// try. The result is either the server's reply or the exception text, and both are plain
        /// strings.
        /// </summary>
        public async static Task<string> NewCatogaryShort(CatogryAPI item)
        {
            var url_ = $"{Settings.PortalUrl}/api/XTest/YOUR_API_KEY/{ item.CatogryId}/{Uri.EscapeDataString(item.subject)}/{Uri.EscapeDataString(item.Governarate)}/{Uri.EscapeDataString(item.Latitude)}/{Uri.EscapeDataString(item.Longitude)}/{Uri.EscapeDataString(item.Details)}/{Uri.EscapeDataString(item.PhoneNo)}";
            var __retval = "";
            try
            {
                var url = new Uri(url_);
                __retval = await client.GetStringAsync(url);
            }
            catch (Exception ex)
            {
                __retval =ex.ToString();
            }
            return __retval;
        }

        /// <summary>
        /// Sends four values as path segments, and this URL ends with a slash. Returns the reply
        /// body or, on failure, the exception text.
        /// </summary>
        public async static Task<string> NewUser(string phoneNo,string password,string userName,string gov)
        {
            var url_ = $"{Settings.PortalUrl}/api/XLogin_Android/YOUR_API_KEY/{Uri.EscapeDataString(phoneNo)}/{Uri.EscapeDataString(password)}/{Uri.EscapeDataString(userName)}/{Uri.EscapeDataString(gov)}/";
            var _retval = "";
            try
            {
                var url = new Uri(url_);
                _retval = await client.GetStringAsync(url);
                MessagingCenter.Send<App>((App)Application.Current, "Hide Message");

            }
            catch (Exception ex)
            {
                _retval =ex.ToString();
                // The same message is sent on the failure path, so subscribers hear that the
                // request is over however it ends.
                MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
            }
            return _retval;
        }
        /// <summary>
        /// Sends the phone number, the current password and the new one. It has the same
        /// reply-or-exception-text result as NewUser and sends the same "Hide Message" broadcast.
        /// </summary>
        public async static Task<string> ChangePassword(string phoneNo, string password,string newPassword)
        { 
            var url_ = $"{Settings.PortalUrl}/api/XLogin_Android/YOUR_API_KEY/{Uri.EscapeDataString(phoneNo)}/{Uri.EscapeDataString(password)}/{Uri.EscapeDataString(newPassword)}";
            var _retval = "";
            try
            {
                var url = new Uri(url_);
               _retval = await client.GetStringAsync(url);
                MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
            }
            catch (Exception ex)
            {
                _retval =ex.ToString();
                MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
            }
            return _retval;
        }
        /// <summary>
        /// Sends four path segments and returns the reply or the exception text. No MessagingCenter
        /// message is sent.
        /// </summary>
        public async static Task<string> AddComment(string phoneNo, string userName,string Gov, string Comment)
        {

            var url_ = $"{Settings.PortalUrl}/api/XCommentsMobiles/YOUR_API_KEY/{Uri.EscapeDataString(phoneNo)}/{Uri.EscapeDataString(userName)}/{Uri.EscapeDataString(Gov)}/{Uri.EscapeDataString(Comment)}";
            var _retval = "";
            try
            {
                var url = new Uri(url_);
                _retval = await client.GetStringAsync(url);
            }
            catch (Exception ex)
            {
                _retval =ex.ToString();
            }
            return _retval;
        }
        /// <summary>
        /// Asks for integers for a category and governarate, filtered by the saved
        /// Settings.ActiveOrNot value.
        /// </summary>
        public async static Task<List<int>> GetMaxIDCount(string CatogaryID,string Governarate)
        {
            var _retval = new List<int>();
            // A null value is replaced with a fixed default before escaping, since
            // EscapeDataString would throw on null.
            if (Governarate == null)
                Governarate = "بغداد";
           
            var url_ = $"{Settings.PortalUrl}/api/XGetMaxCatogory?key=YOUR_API_KEY&CatogaryID={Uri.EscapeDataString(CatogaryID)}&Gov={Uri.EscapeDataString(Governarate)}&activeOrNot={Settings.ActiveOrNot}";
            
            try
            {
                var url = new Uri(url_);
                 _retval = JsonConvert.DeserializeObject<List<int>>(await client.GetStringAsync(url));

                // Appends copies of the first two values, so a reply of [5, 8] is returned as [5,
                // 8, 5, 8]. A reply with fewer than two values throws here and falls into the
                // catch.
                _retval.Add(_retval[0]);//0
                _retval.Add(_retval[1]);//1
                return _retval;
            }
            catch (Exception )
            {

                // When the request itself fails, the list is still the fresh empty one. The result
                // is then just these two fixed numbers, a two-element list rather than null.
                _retval.Add(1987);
                _retval.Add(1965);
                return _retval;
            }

           
        }
    }
}
