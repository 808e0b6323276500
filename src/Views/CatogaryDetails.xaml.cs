/*
 * Shows one category item's details with a map: the constructor binds a DetailsViewModel built
 * from the numeric id and starts its fetch, and OnAppearing, once online, shows popups, waits,
 * reads the fetched model and points the web view at a map search for its coordinates. Latitude,
 * Longtude and _details are set only in OnAppearing, so the map button and toolbar popup rely on
 * it having run. Map navigation and page disappearance notify the App through MessagingCenter.
 */
using System;
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CatogaryDetails : ContentPage
    {
        /// <summary>
        /// Also the BindingContext; its catogryPageModel stays null until a fetch fills it.
        /// </summary>
        private DetailsViewModel ViewModel;
        string Latitude;
        string Longtude;
        /// <summary>
        /// Replaced in OnAppearing by the view model's result, which can be null.
        /// </summary>
        CatogryPageModel cpm = new CatogryPageModel();
        private string _color;
        private string _forColor;
        private string _details;
        public CatogaryDetails(string id, string subject,string color,string forColor)
        {
            InitializeComponent();
            // Convert.ToInt32 gives 0 for a null id and throws FormatException for non-numeric
            // text.
            BindingContext = ViewModel = new DetailsViewModel(Convert.ToInt32(id));
            _color = color;
            _forColor = forColor;
            Title = subject;
            // Starting the fetch here lets it run during the popups and delay in OnAppearing.
            if (ViewModel.catogryPageModel == null && ViewModel.FetchDetailsCommand.CanExecute(null))
            {
                ViewModel.FetchDetailsCommand.Execute(null);
            }

            mapview.Navigated += Mapview_Navigated;
        }

        private void Mapview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Raised after each navigation, including the map loads set in OnAppearing.
            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Header");
        }

        protected override async void OnAppearing()
        {
            if (CheckInternet.Connected())
            {
                await PopupNavigation.Instance.PushAsync(new PopUpAlert("Hello", "Rami"));
                await PopupNavigation.Instance.PushAsync(new PopupMessage());

                // The fixed wait gives the constructor's fetch time to finish; a second fetch is
                // made only if the model is still null.
                await System.Threading.Tasks.Task.Delay(5000);
                if (ViewModel.catogryPageModel == null && ViewModel.FetchDetailsCommand.CanExecute(null))
                {
                    ViewModel.FetchDetailsCommand.Execute(null);
                }
                cpm = ViewModel.catogryPageModel;
                if (cpm != null)
                {
                    Latitude = cpm.Latitude;
                    Longtude = cpm.Longitude;
                    _details = cpm.Details;
                    // A null Latitude converts to 0 and takes the no-data branch, while
                    // non-numeric text throws; "24.7" loads the map.
                    if (Convert.ToDouble(Latitude) != 0)
                    {

                        // With Latitude "24.7" and Longtude "46.6" this gives
                        // search/24.7,46.6/@24.7,46.6,12z, the last part setting the zoom.
                        var url = "https://www.google.com/maps/search/" + Latitude + "," + Longtude + "/@" + Latitude + "," + Longtude + ",12z";
                        mapview.Source = url;
                        // Only this branch also opens the URL outside the app; the retry path
                        // below loads the web view alone.
                        Device.OpenUri(new Uri(url));
                    }
                    else {
                        // No map will load to hide the loading message, so it is hidden here.
                        MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
                        await DisplayAlert("تنبيه", "لا تتوفر بيانات لهذا الموقع", "إغلاق");
                    }
                }
                else {
                    // This second attempt runs without the CanExecute check; the fetch is not
                    // awaited, so its end is waited for before catogryPageModel is read.
                    ViewModel.FetchDetailsCommand.Execute(null);
                    // Polls every 100 ms, so the loop ends only when IsBusy turns false.
                    while (ViewModel.IsBusy)
                        await System.Threading.Tasks.Task.Delay(100);
                    cpm = ViewModel.catogryPageModel;
                    if (cpm != null)
                    {
                        Latitude = cpm.Latitude;
                        Longtude = cpm.Longitude;
                        _details = cpm.Details;
                        if (Convert.ToDouble(Latitude) != 0)
                        {

                            var url = "https://www.google.com/maps/search/" + Latitude + "," + Longtude + "/@" + Latitude + "," + Longtude + ",12z";
                            mapview.Source = url;
                        }
                        else{
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
                            await DisplayAlert("تنبيه", "لا تتوفر بيانات لهذا الموقع", "إغلاق");
                        }
                    }

                }




            }
            else {

                await DisplayAlert("تحذير", "الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
            }
        }

        private void BtnURL_Clicked(object sender, EventArgs e)
        {

            // Before OnAppearing sets the coordinates, both are null and the query is just a
            // comma.
            Device.OpenUri(new Uri("https://www.google.com/maps/search/?api=1&query=" +
                                   Latitude + "," + Longtude));
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The colours come from the constructor; _details is null until a model is read.
            await PopupNavigation.Instance.PushAsync(new MessagePopUp(_details,_color,_forColor ));
        }
    }
}
