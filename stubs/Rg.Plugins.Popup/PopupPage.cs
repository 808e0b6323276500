// Replacement of Rg.Plugins.Popup's PopupPage (the plugin is not served here): a ContentPage that is
// shown over the app by PopupNavigation, with the properties the app's XAML sets.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public BaseAnimation Animation { get; set; }
        public bool HasSystemPadding { get; set; } = true;
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}
