/*
 * Shows a Rg.Plugins.Popup page that removes itself when App sends the "Hide Header" message. Both
 * constructors build the XAML first, then subscribe. The two-argument one also paints Mainstk.
 * OnDisappearing drops the subscription, so a removed popup stops reacting.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAlert : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopUpAlert()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<App>(this, "Hide Header", (sender) =>
            {
                HidePopup();
            });
        }

        public PopUpAlert(string _title,string _msg)
        {
            InitializeComponent();
            ChangecolorMsg(_title, _msg);
            MessagingCenter.Subscribe<App>(this, "Hide Header", (sender) =>
            {
                HidePopup();
            });
        }

        void ChangecolorMsg(string mtitle,string msg) {
            

                Mainstk.BackgroundColor = Color.FromHex("#000000");

           
        }

        /// <summary>
        /// Because this is async void, the message handler does not wait for the removal, and an
        /// exception from RemovePageAsync never reaches that handler.
        /// </summary>
        async void HidePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.RemovePageAsync(this);
        }

        protected override void OnDisappearing()
        {
            // Each popup listens under its own name until it leaves the popup stack.
            MessagingCenter.Unsubscribe<App>(this, "Hide Header");
        }

    }
}
