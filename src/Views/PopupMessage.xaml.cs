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
            // Fires only for "Hide Message" sent with an App sender; each popup listens under its
            // own name until it leaves the popup stack (OnDisappearing).
            MessagingCenter.Subscribe<App>(this, "Hide Message", sender => HidePopup());
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<App>(this, "Hide Message");
        }

        private async void HidePopup()
        {
            // Passing true animates the removal with the scale-out animation declared in the XAML.
            await PopupNavigation.RemovePageAsync(this, true);
        }
    }
}
