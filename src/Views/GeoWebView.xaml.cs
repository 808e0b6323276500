/*
 * Subclasses the Xamarin.Forms WebView, adding nothing but an empty constructor.
 */
using Xamarin.Forms;

namespace LorvoNia.Views
{
    public class GeoWebView : WebView
    {
        public GeoWebView()
        {
        }
    }
}
