/*
 * Shows a popup whose header, message and button text and colors all come from the supplied
 * details object; the close button takes this page off the popup stack.
 */
using System;
using System.Collections.Generic;
using LorvoNia.Helpers;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesPolicy : PopupPage
    {
        public MessagesPolicy(popupMessageDetails _detalis)
        {
            InitializeComponent();
            // Each color string loses its first character before parsing, so "#1A2B3C" becomes
            // "1A2B3C"; an empty or null color string throws here.
            stackMessage.BackgroundColor = Color.FromHex(_detalis.BGcolor.Remove(0,1));
            lblHeader.Text = _detalis.Subject;
            lblHeader.TextColor =Color.FromHex(_detalis.TXTColor.Remove(0,1));
            lblMSG.Text = _detalis.Detials;
            lblMSG.TextColor = Color.FromHex(_detalis.TXTColor.Remove(0, 1));
            btnClose.Text = _detalis.BTNText;
            btnClose.TextColor = Color.FromHex(_detalis.BTNTextColor.Remove(0, 1));
            btnClose.BackgroundColor = Color.FromHex(_detalis.BTNColor.Remove(0, 1));
        }
        async void BtnClose_Clicked(object sender, EventArgs e)
        {
            // The second argument animates the removal.
            await PopupNavigation.RemovePageAsync(this, true);
        }
    }
}
