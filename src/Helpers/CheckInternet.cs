/*
 * Offers two connectivity checks: one actually requests the portal address, the other asks the
 * connectivity plugin whether a network is up.
 */
using Plugin.Connectivity;

namespace LorvoNia.Helpers
{
    public static class CheckInternet
    {
        /// <summary>
        /// Blocks the calling thread until the portal answers or the 5000 ms timeout passes. Only
        /// WebException maps to false, so other errors, such as a malformed saved PortalUrl,
        /// propagate.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            string CheckUrl = Settings.PortalUrl;
            try
            {
                System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(CheckUrl);
                webRequest.Timeout = 5000;
                webRequest.GetResponse().Close();
                return true;
            }
            catch (System.Net.WebException)
            {
                return false;
            }
        }
        /// <summary>
        /// Reports the device's network state only, so it can be true while the portal is
        /// unreachable.
        /// </summary>
        public static bool Connected()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
