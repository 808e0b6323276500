/*
 * Shows a popup with one item's subject, details text and a map button. The data comes either from
 * a DetailsViewModel fetch for a numeric id or straight from a CatogryPageModel that is already
 * loaded. The constructors set Latitude, Longtude, _details and _audit, and OnAppearing reads them
 * to choose its path. It turns off the spinner and shows the buttons only once the text is in
 * place. BtnMap_Clicked relies on the coordinates that one of those paths stored.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupDetails : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set only by the id constructor; the fetch path of OnAppearing reads it when _audit is
        /// false.
        /// </summary>
        private DetailsViewModel ViewModel;
        private CatogryPageModel cpm = new CatogryPageModel();
        private string Latitude;
        private string Longtude;
        private string _color, _forColor;
        private string _details;
        /// <summary>
        /// True makes OnAppearing show the preloaded data with no delay, fetch or connectivity
        /// check.
        /// </summary>
        private bool _audit = false;
        public PopupDetails()
        {
            InitializeComponent();
        }
        public PopupDetails(string id, string subject,string color,string forColor)
        {
            cpm = new CatogryPageModel();
            InitializeComponent();
            // Convert.ToInt32 throws on a non-numeric id; the same view model serves as binding
            // context and as the source OnAppearing reads from.
            BindingContext=this.ViewModel = new DetailsViewModel(Convert.ToInt32(id));
            _color = color;
            _forColor = forColor;
            this.Title=subject;
            // Starts the fetch during construction so it can run while OnAppearing waits; it is
            // skipped when the model already holds data or GetDataStatus is set.
            if(ViewModel.catogryPageModel==null&&(!ViewModel.GetDataStatus))
                 {
                ViewModel.FetchDetailsCommand.Execute(null);
                
                 }
        }
        public PopupDetails(CatogryPageModel catPageModel)
        {
            InitializeComponent();
            // Marks this page as preloaded, so OnAppearing takes its else branch and only copies
            // the stored text into the labels.
            _audit = true;
            _color = "#FFFFFF";
            _forColor = "#000000";
            this.Title = catPageModel.subject;
            lblHeader.Text = catPageModel.subject;
            lblMSG.Text = catPageModel.Details;
            _details = catPageModel.Details;
            Latitude = catPageModel.Latitude;
            Longtude = catPageModel.Longitude;
        }
        protected async override void OnAppearing()
        {
            waittingCycle.IsRunning = true;
            waittingCycle.IsVisible = true;
            btnClose.IsVisible = false;
            btnMap.IsVisible = false;
            if(!_audit)
            {
                // A fixed five-second pause before the model is read, giving the constructor's
                // fetch time to run; it is not tied to when that fetch actually ends.
                await Task.Delay(5000);
                if (CheckInternet.Connected())
                {

                    if ((!ViewModel.GetDataStatus) && (ViewModel.catogryPageModel == null))
                    {
                        ViewModel.FetchDetailsCommand.Execute(null);
                       
                    }
                    // Reads the result at once; a null here leads to the retry branch below.
                    cpm = ViewModel.catogryPageModel;
                    if (cpm != null)
                    {
                        Latitude = cpm.Latitude;
                        Longtude = cpm.Longitude;
                        _details = cpm.Details;
                        lblMSG.Text =_details;
                        lblHeader.Text = this.Title;
                        waittingCycle.IsRunning = false;
                        waittingCycle.IsVisible = false;
                        btnClose.IsVisible = true;
                        btnMap.IsVisible = true;
                    }
                    else
                    {
                       
                        // One retry fetch, whose end is waited for before the result is read; if
                        // it is still null, the spinner keeps running and both buttons stay hidden.
                        ViewModel.FetchDetailsCommand.Execute(null);
                        // Polls every 100 ms while IsBusy is true; if IsBusy is already false, the
                        // loop ends immediately.
                        while (ViewModel.IsBusy)
                            await Task.Delay(100);
                        cpm = ViewModel.catogryPageModel;
                        if (cpm != null)
                        {
                            Latitude = cpm.Latitude;
                            Longtude = cpm.Longitude;
                            _details = cpm.Details;
                            lblMSG.Text = _details;
                            lblHeader.Text = this.Title;
                            waittingCycle.IsRunning = false;
                            waittingCycle.IsVisible = false;
                            btnClose.IsVisible = true;
                            btnMap.IsVisible = true;
                        }
                    }
                    
                }
                else
                {
                    // Offline path warns, then stops the spinner and shows only the close button.
                    await DisplayAlert("تحذير", "الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
                    waittingCycle.IsRunning = false;
                    waittingCycle.IsVisible = false;
                    btnClose.IsVisible = true;
                }
            }
            else
            {
                // The labels were already filled by the constructor and are set again here; both
                // buttons are shown because no fetch is needed.
                lblMSG.Text = _details;
                lblHeader.Text = this.Title;
                waittingCycle.IsRunning = false;
                waittingCycle.IsVisible = false;
                btnClose.IsVisible = true;
                btnMap.IsVisible = true;
            }
        }

        private async void BtnClose_Clicked(object sender, EventArgs e)
        {
            // The true argument animates the removal of this popup.
            await Rg.Plugins.Popup.Services.PopupNavigation.RemovePageAsync(this,true);
        }

        private async void BtnMap_Clicked(object sender, EventArgs e)
        {
            if (Convert.ToDouble(Latitude) != 0)
            {
                Device.OpenUri(new Uri(string.Format("https://www.google.com/maps/search/{0},{1}/@{0},{1},12z", Latitude, Longtude)));
            }
            else
            {
                await DisplayAlert("تنبيه", "لا تتوفر بيانات لهذا الموقع", "إغلاق");
            }
        }
    }
}
