/*
 * Shows a paged list of one category's items, filtered by a governorate. The constructor builds
 * the view model at location 0 with 7 rows per load, binds its collection to the list and resolves
 * the governorate. OnAppearing runs the first load, and ItemAppearing fetches the next page when
 * the last row scrolls into view, starting after that row's id. Changing the governorate text
 * restarts paging from location 0. Every load sets view model properties first, then runs
 * AmerCommand, which reads them.
 */
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatogaryPage : ContentPage
    {
        /// <summary>
        /// The view model carries the paging state (category id, location, step, governorate,
        /// search text). Each handler sets these before it runs AmerCommand.
        /// </summary>
        private CatViewModel ViewModel;

        /// <summary>
        /// Refers to the collection ViewModel.Catogarrys held at construction. The list shows it,
        /// and ItemAppearing reads its last row.
        /// </summary>
        ObservableCollection<CatogariesMobileColor> _result;

        private string _Governarate = "بغداد";

        /// <summary>
        /// These are the start location and row count passed to the view model. The first load asks
        /// for 7 rows from location 0.
        /// </summary>
        private int CurrentLocation;
        private int countStep;

        string _color;
        string _forColor;
        string _catogaryID;
        public CatogaryPage(string Cat_Id, string Subject, string mColor, string forColor)
        {
            countStep = 7;
            CurrentLocation = 0;
            ViewModel = new CatViewModel(Cat_Id, CurrentLocation, countStep);
            InitializeComponent();
            // mColor carries a one-character prefix, as in "#FF5722". Remove(0, 1) strips it, so
            // Color.FromHex gets "FF5722".
            SearchStack.BackgroundColor = Color.FromHex(mColor.Remove(0, 1));
            Title = Subject;
            ViewModel.CatogaryID = Cat_Id;
            ViewModel.ItemColor = mColor;
            ViewModel.ForColor = forColor;
            _result = ViewModel.Catogarrys;
            _color = mColor;
            _forColor = forColor;
            _catogaryID = Cat_Id;
            this.myListView.ItemsSource = _result;
            // The governorate is chosen in this order: text already in the entry, then
            // Settings.Gov, then the built-in default. The entry and the view model both get the
            // value, so later handlers read the same one.
            if ( txtGov.Text == null || txtGov.Text == string.Empty)
            {
                if (Settings.Gov == string.Empty || Settings.Gov == null)
                {
                    txtGov.Text = "بغداد";
                    ViewModel.Governorate = "بغداد";
                }
                else
                {
                    txtGov.Text = Settings.Gov;
                    ViewModel.Governorate = Settings.Gov;
                }
            }
            else
            {
                ViewModel.Governorate = txtGov.Text;
            }
            // A governorate sent under "Gov Cat" replaces the entry text, which raises the entry's
            // TextChanged event.
            MessagingCenter.Subscribe<App, string>(Application.Current, "Gov Cat", (sender, arg) =>
            {
                txtGov.Text = arg;
            });
            myListView.ItemAppearing += MyListView_ItemAppearing;

        }


        /// <summary>
        /// The first load runs only when the device is online, the page is not busy and MaxxID is
        /// still 0. A popup message is pushed before AmerCommand runs. CountStep is then set to 3,
        /// so each later page asks for 3 rows instead of 7.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (CheckInternet.Connected())
            {
                if (!base.IsBusy)
                {
                    if (ViewModel.MaxxID == 0)
                    {
                        if (ViewModel.MaxxID == 999999999)
                        {
                            await DisplayAlert("تنبيه", "لا تتوفر بيانات في هذه الصفحة", "إغلاق");
                        }
                        await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                        if (txtGov.Text == null || txtGov.Text == string.Empty)
                        {
                            if (Settings.Gov == string.Empty || Settings.Gov == null)
                            {
                                txtGov.Text = "بغداد";
                                ViewModel.Governorate = "بغداد";
                            }
                            else
                            {
                                txtGov.Text = Settings.Gov;
                                ViewModel.Governorate = Settings.Gov;
                            }
                        }
                        else
                        {
                            _Governarate = txtGov.Text;
                        }

                        ViewModel.AmerCommand.Execute(null);

                    }
                    ViewModel.CountStep = 3;
                }
            }
            else

            {
                await DisplayAlert("تحذير", "الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
            }

        }




        protected override void OnDisappearing()
        {
            // Only a page taken off the navigation stack lets go of the governorate message.
            if (Navigation.NavigationStack.Contains(this))
                return;
            MessagingCenter.Unsubscribe<App, string>(Application.Current, "Gov Cat");
        }

        /// <summary>
        /// When the appearing row's id equals MaxxID, an alert says there is no more data and
        /// nothing loads. Otherwise a load runs only if the appearing row is the last one and its
        /// id is not above MaxxID. For example, with last id 40 and MaxxID 100, location becomes 40
        /// and the next page is requested.
        /// </summary>
        private void MyListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var last = _result.Last();

            var currentitem = e.Item as CatogariesMobileColor;
            if (ViewModel.MaxxID == currentitem.id)
            {
                DisplayAlert("تنبيه", "لا تتوفر بيانات اخرى في قاعده البيانات", "إغلاق"); return;
            }
            if (!base.IsBusy)
            {
                if (txtGov.Text == null || txtGov.Text == string.Empty)
                {
                    if (Settings.Gov == string.Empty || Settings.Gov == null)
                    {
                        txtGov.Text = "بغداد";
                        ViewModel.Governorate = "بغداد";
                    }
                    else
                    {
                        txtGov.Text = Settings.Gov;
                        ViewModel.Governorate = Settings.Gov;
                    }
                }
                else
                {
                    ViewModel.Governorate = txtGov.Text;
                }
                if (last.id <= ViewModel.MaxxID && currentitem.id == last.id)
                {
                    ViewModel.CatogaryID = _catogaryID;
                    ViewModel.CatogaryCurrentLocation = last.id;

                    if (CheckInternet.Connected())
                    {
                        ViewModel.AmerCommand.Execute(null);
                    }
                    else
                    {
                        DisplayAlert("تنبيه", "الرجاء التأكد من توفر أنترنت", "إغلاق");
                    }
                }
            }
        }


        /// <summary>
        /// The chosen row's id and subject, with the page colours, open a details popup.
        /// </summary>
        private async void MyListView_ItemSelected_1(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is CatogariesMobileColor _result))
                return;
            var _id = _result.id.ToString();
            var _title = _result.subject;
            await PopupNavigation.Instance.PushAsync(new PopupDetails(_id, _title, _color, _forColor), true);
            // Clearing the selection lets the same place be picked again.
            myListView.SelectedItem = null;
        }

        /// <summary>
        /// This re-enables the entry that TxtGov_Focused disabled while the picker was open.
        /// </summary>
        private void TxtGov_Unfocused(object sender, FocusEventArgs e)
        {
            this.txtGov.IsEnabled = true;
        }

        /// <summary>
        /// Any change of governorate restarts paging: location 0, 7 rows and empty search text,
        /// then a fresh load.
        /// </summary>
        private async void TxtGov_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (CheckInternet.Connected())
            {
                await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                ViewModel.CatogaryID = _catogaryID;
                ViewModel.CatogaryCurrentLocation = 0;
                ViewModel.CountStep = 7;
                ViewModel.SearchText = string.Empty;
                ViewModel.Governorate = txtGov.Text;
                ViewModel.AmerCommand.Execute(null);

            }
            else
            {
                await DisplayAlert("", "لا يوجد أتصال ", "إغلاق");
            }
        }

        /// <summary>
        /// Focusing the entry disables it and opens the picker popup, so the governorate is picked
        /// rather than typed.
        /// </summary>
        private async void TxtGov_Focused(object sender, FocusEventArgs e)
        {
            this.txtGov.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new PopUpPicker("CatPage"), true);
        }
    }
}
