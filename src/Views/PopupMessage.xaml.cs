using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Rg.Plugins.Popup.Services;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupMessage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupMessage()
        {
            InitializeComponent();
            // Fires only for "Hide Message" sent with an App sender; the subscription is never
            // removed here, so each constructed popup keeps listening.
            MessagingCenter.Subscribe<App>(Application.Current, "Hide Message", sender => HidePopup());
        }

        private async void HidePopup()
        {
            // Passing true animates the removal with the scale-out animation declared in the XAML.
            await PopupNavigation.RemovePageAsync(this, true);
        }
    }
}
