/*
 * Shows a paged list of audit entries for category "2", filtered by a governorate taken from the
 * text box, the saved setting or a built-in default, in that order. The constructor builds the
 * view model with start offset 0 and a step of 7, binds the list to its collection and listens on
 * the "Main Audit" channel for a new governorate. OnAppearing drops an entry whose id another page
 * left in App.AuditMainDeletedId and runs the first load when MaxxID is still 0. When the last
 * entry scrolls into view, the next load starts from that entry's id. A new governorate restarts
 * loading from offset 0, and a selected entry opens its own AuditPage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using LorvoNia.ViewModels;
using LorvoNia.Helpers;
using LorvoNia.Models;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditMain : ContentPage
    {
        /// <summary>
        /// Shared paging state between the handlers: Catogarrys is the shown list, MaxxID the id
        /// treated as the end of the data, and CatogaryCurrentLocation where the next load starts.
        /// </summary>
        AuditMainViewModel ViewModel;
        int CurrentLocation;
        int countStep;
        string _catogaryID;
        string _Governarate = "بغداد";
        public AuditMain()
        {
          



            countStep = 7;
            CurrentLocation = 0;
            // Created with category "2", offset 0 and step 7 before any handler can run, because
            // every handler below reads it.
            ViewModel = new AuditMainViewModel("2",CurrentLocation,countStep);
            InitializeComponent();

            SearchStack.BackgroundColor = Color.FromHex("000000");
            ViewModel.AllAudit = "yes";
            _catogaryID = "2";

            // The list shows the view model's collection itself, so removing an item from
            // Catogarrys in OnAppearing works on the same list the user sees.
            this.myListView.ItemsSource = ViewModel.Catogarrys;

            // The governorate is resolved in this order: the text box, then Settings.Gov, then the
            // hard-coded default. OnAppearing and the scroll handler repeat the same check.
            if (txtGov.Text == null || txtGov.Text == string.Empty)
            {

                if (Settings.Gov == string.Empty || Settings.Gov == null)
                { txtGov.Text = "بغداد"; ViewModel.Governorate = "بغداد"; }
                else { txtGov.Text = Settings.Gov; ViewModel.Governorate = Settings.Gov; }
            }
            else
            {
                ViewModel.Governorate = txtGov.Text;
            }
            // Each string sent from App on the "Main Audit" channel replaces the governorate text,
            // which then goes through the text-change handler's reload.
            MessagingCenter.Subscribe<App, string>(Application.Current, "Main Audit", (sender, arg) =>
            {
              
                 txtGov.Text = arg;
            });
            myListView.ItemAppearing += MyListView_ItemAppearing;
        }


        protected override async void OnAppearing()
        {
            if (CheckInternet.Connected())
            {
                // A non-zero id means another page deleted that entry. The id is cleared only when
                // a matching row was found and removed here.
                if (App.AuditMainDeletedId != 0)
                {
                    if (ViewModel.Catogarrys.Any(x => x.id == App.AuditMainDeletedId))
                    {
                        var index = ViewModel.Catogarrys.IndexOf(ViewModel.Catogarrys.Where(x => x.id == App.AuditMainDeletedId).FirstOrDefault());
                        ViewModel.Catogarrys.RemoveAt(index);
                        App.AuditMainDeletedId = 0;
                    }
                }

                if (!IsBusy)
                {
                    // A MaxxID of 0 is taken to mean nothing has been loaded yet, so the first
                    // fetch runs here behind a loading popup.
                    if (ViewModel.MaxxID == 0)
                    {
                        if (ViewModel.MaxxID == 999999999)
                        {
                            await DisplayAlert("تنبيه", "لا تتوفر بيانات في هذه الصفحة", "إغلاق");
                        }

                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                        if (txtGov.Text == null || txtGov.Text == string.Empty)
                        {

                            if (Settings.Gov == string.Empty || Settings.Gov == null)
                            { txtGov.Text = "بغداد"; ViewModel.Governorate = "بغداد"; }
                            else { txtGov.Text = Settings.Gov; ViewModel.Governorate = Settings.Gov; }
                        }
                        else
                        {
                            _Governarate = txtGov.Text;
                        }
                        ViewModel.AuditCommand.Execute(null);
                    }

                    // After this check the step drops from 7 to 3. The governorate handler sets it
                    // back to 7.
                    ViewModel.CountStep = 3;


                }
            }
            else
            {
                await DisplayAlert("تحذير", "الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
            }





        }





        /// <summary>
        /// Loads the next page when the last item becomes visible. For example, if the list ends at
        /// id 40 and MaxxID is 100, then when item 40 appears the location becomes 40 and
        /// AuditCommand runs. If the visible item's id equals MaxxID, an alert is shown instead.
        /// </summary>
        private void MyListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var Last = ViewModel.Catogarrys.Last();
            var current = e.Item as CatogariesMobileColor; //get current visible item
            var currentIndex = ViewModel.Catogarrys.IndexOf(ViewModel.Catogarrys.Where(x => x.id == current.id).FirstOrDefault());
            var LastIndexCurrent = ViewModel.Catogarrys.IndexOf(ViewModel.Catogarrys.Where(x => x.id == Last.id).FirstOrDefault());
            if (ViewModel.MaxxID == current.id)
            {
                DisplayAlert("تنبيه", "لا تتوفر بيانات اخرى في قاعده البيانات", "إغلاق");
            }
            else
            {
                if (!IsBusy)
                {
                    if (txtGov.Text == null || txtGov.Text == string.Empty)
                    {
                        if (Settings.Gov == string.Empty || Settings.Gov == null)
                        { txtGov.Text = "بغداد"; ViewModel.Governorate = "بغداد"; }
                        else { txtGov.Text = Settings.Gov; ViewModel.Governorate = Settings.Gov; }
                    }
                    else
                    {
                        ViewModel.Governorate = txtGov.Text;
                    }
                    // Only the final row of the current list triggers a load, so earlier rows
                    // scrolling into view do nothing.
                    if ((Last.id <= ViewModel.MaxxID) && (current.id == Last.id))
                    {
                        ViewModel.CatogaryID = _catogaryID;

                        ViewModel.CatogaryCurrentLocation = Last.id;
                        if (CheckInternet.Connected())
                        {
                            ViewModel.AuditCommand.Execute(null);
                        }
                        else
                        {
                            DisplayAlert("تنبيه", "الرجاء التأكد من توفر أنترنت", "إغلاق");

                        }



                    }

                }

            }
        }

        private async void MyListView_ItemSelected_1(object sender, SelectedItemChangedEventArgs e)
        {
            var _item = e.SelectedItem as CatogariesMobileColor;

            if (_item == null)
                return;
            var _id = _item.id;
            var _subject = _item.subject;

            // Only the id and subject of the row are passed to the detail page.
            await Navigation.PushAsync(new AuditPage(_id, _subject));
            // Clearing the selection lets the same entry be opened again.
            myListView.SelectedItem = null;
        }



        private void TxtGov_Unfocused(object sender, FocusEventArgs e)
        {
            // Re-enables the box that was disabled when it got focus.
            txtGov.IsEnabled = true;
        }


        /// <summary>
        /// A new governorate restarts paging: offset 0, step 7, search text cleared, then the same
        /// load command runs.
        /// </summary>
        private async void TxtGov_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (CheckInternet.Connected())
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupMessage(), true);

                ViewModel.CatogaryID = _catogaryID;
                ViewModel.CatogaryCurrentLocation = 0;
                ViewModel.CountStep = 7;
                ViewModel.SearchText = string.Empty;
                ViewModel.Governorate = txtGov.Text;
                ViewModel.AuditCommand.Execute(null);
            }
            else
            {
                await DisplayAlert("", "لا يوجد أتصال ","إغلاق");
            }

        }

        private async void TxtGov_Focused(object sender, FocusEventArgs e)
        {
            // Disabled so the text can't be typed in. The value comes from the PopUpPicker opened
            // with "MainAudit", and losing focus turns the box back on.
            txtGov.IsEnabled = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopUpPicker ("MainAudit"), true);
        }

        private void TxtCat_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void TxtCat_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void TxtCat_Focused(object sender, FocusEventArgs e)
        {

        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

        }
    }
}
