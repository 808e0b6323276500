/*
 * Shows the items of App_Resourses._IQGov sorted by name, lets the user pick one, and sends the
 * picked name through MessagingCenter under a message key chosen by the page name given to the
 * constructor. Picking a row stores the name and enables the select button. Pressing select then
 * sends the message and closes the popup. The close button dismisses the popup without sending
 * anything.
 */
using Plugin.Geolocator;
using Plugin.Settings;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using LorvoNia.Helpers;
using System.Net.Http;
using Rg.Plugins.Popup.Services;
namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPicker : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set once by the constructor; it picks which message key BtnSelect_Clicked sends.
        /// </summary>
        string _pageName;
        bool _IsSelect = false;
        string _Gov;
        public PopUpPicker(string PageName)
        {
            InitializeComponent();
            _pageName = PageName;
            ListViewMenu.ItemsSource = App_Resourses._IQGov.OrderBy(o => o.Name);
            ListViewMenu.ItemSelected += ListViewMenu_ItemSelected;
            btnSelect.BackgroundColor = Color.White;
            btnSelect.Text = "الرجاء اختيار المحافظه";
            // The button stays disabled until a row is picked, so _Gov has a value before any
            // message is sent.
            btnSelect.IsEnabled = false;
        }

        private void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as GovListViewClass;
            _Gov = item.Name;
            btnSelect.BackgroundColor = Color.Black;
            btnSelect.TextColor = Color.White;
            btnSelect.Text = "إختيار المحافظه";
            btnSelect.IsEnabled = true;
            // Selecting another row overwrites _Gov, so only the last pick is sent.
            _IsSelect = true;
        }

        async void BtnSelect_Clicked(object sender, EventArgs e)
        {
            if (_IsSelect)
            {
                // For example, "Register" sends "Gov Register User" with the picked name and
                // closes the popup. Any name not listed, such as "Home", falls to default: nothing
                // is sent and the popup stays open.
                switch (_pageName)
                {
                    case "Register":
                        MessagingCenter.Send((App)Application.Current, "Gov Register User", _Gov);
                        await PopupNavigation.RemovePageAsync(this);
                        break;
                    case "NewAdd":
                        MessagingCenter.Send((App)Application.Current, "Gov New Location", _Gov);
                        await PopupNavigation.RemovePageAsync(this);
                        break;
                    case "CatPage":
                        MessagingCenter.Send((App)Application.Current, "Gov Cat", _Gov);
                        await PopupNavigation.RemovePageAsync(this);
                        break;
                    case "Comments":
                        MessagingCenter.Send((App)Application.Current, "Add Comment", _Gov);
                        await PopupNavigation.RemovePageAsync(this);
                        break;
                    case "MainAudit":
                        MessagingCenter.Send((App)Application.Current, "Main Audit", _Gov);
                        await PopupNavigation.RemovePageAsync(this);
                        break;
                    default:
                        break;
                }

            }
        }

        async void Btnclose_Clicked(object sender, EventArgs e)
        {
            // Subscribers get no message when the popup closes this way.
            await PopupNavigation.RemovePageAsync(this);
        }
    }
}
