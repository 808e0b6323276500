/*
 * Shows a message popup whose container and label colours come from hex strings passed in, and
 * closes itself from a button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace LorvoNia.Views{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagePopUp : Rg.Plugins.Popup.Pages.PopupPage{

        public MessagePopUp(string _Details, string _Colors, string _forColor){
            
            InitializeComponent ();

            // Remove(0, 1) drops the first character, so "#336699" becomes "336699"; an empty
            // string throws here.
            stackMessage.BackgroundColor = Color.FromHex(_Colors.Remove(0, 1));
            lblMSG.Text = _Details;
            lblMSG.TextColor = Color.FromHex(_forColor.Remove(0, 1));
        }

        async void BtnClose_Clicked(System.Object sender, System.EventArgs e){
            // Takes this page off the popup navigation stack.
            await PopupNavigation.RemovePageAsync(this);
        }

    }
}
