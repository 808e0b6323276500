/*
 * Shows one entry for checking, lets the user change its category, subject and body, and sends it
 * back with a status code. The entry arrives through the "Audit Details" message and is kept in
 * _details. Each button edits that object in place, hands it to viewModel.UpdateCommand and
 * records its id in App.AuditMainDeletedId. The "UpdateComplete" message then either clears and
 * locks the form, or resets that id to 0. The buttons read _details, so they assume "Audit
 * Details" has already arrived.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvoNia.ViewModels;
using LorvoNia.Helpers;
using LorvoNia.Models;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditPage : ContentPage
    {
        AuditPageViewModel viewModel;
        /// <summary>
        /// Filled by the "Audit Details" message, then changed and resent by every button handler.
        /// </summary>
        CatogryPageModel _details;
        private int _id;

        private MainPage RootPage => Application.Current.MainPage as MainPage;

        public AuditPage(int id, string subject)
        {
            // A constructor cannot await, so the loading popup is pushed without waiting for it to
            // show.
            PopupNavigation.Instance.PushAsync(new PopupMessage(), true);

            viewModel = new AuditPageViewModel(id);
            InitializeComponent();
            Title = subject;
            _id = id;

            // These subscriptions are undone once the page leaves the navigation stack, so only the
            // AuditPage in use answers these message names.
            MessagingCenter.Subscribe<App, CatogryPageModel>(Application.Current, "Audit Details", (sender, arg) =>
            {
                _details = arg;
                // catDb is null when no HomePageItems entry has this CatogryId; the category is
                // then left empty for the picker.
                var catDb = App.HomePageItems.Where((o) => o.id == arg.CatogryId).FirstOrDefault();
                lblGov.Text = arg.Governarate;
                txtCat.Text = catDb?.subject;
                txtSubject.Text = arg.subject;
                txtBody.Text = arg.Details;
            });

            // Carries the category subject chosen in the PopUpCatogary popup that TxtCat_Focused
            // opens, and clears the red mark that CategoryMissing sets.
            MessagingCenter.Subscribe<App, string>(Application.Current, "Audit Cat", (sender, arg) =>
            {
                txtCat.Text = arg;
                stackCat.BackgroundColor = Color.White;

            });

            MessagingCenter.Subscribe<App, string>(Application.Current, "UpdateComplete", (sender, arg) =>
            {
                // On success every input and button is cleared and disabled, so the same entry
                // cannot be sent twice; OnAppearing turns the inputs back on.
                if (arg == "Done")
                {
                    DisplayAlert("مبروك", "تمت عمليه التدقيق بنجاح.... الرجاء العوده الى الصفحة السابقه", "إغلاق");
                    txtSubject.IsEnabled = false;
                    txtSubject.Text = string.Empty;
                    lblGov.Text = string.Empty;
                    txtCat.Text = string.Empty;
                    txtCat.IsEnabled = false;
                    txtSubject.IsEnabled = false;
                    txtSubject.IsEnabled = false;
                    txtBody.Text = string.Empty;
                    txtBody.IsEnabled = false;
                    btnAudit.IsEnabled = false;
                    btnDelete.IsEnabled = false;
                    btnUpdate.IsEnabled = false;
                    btnUpdateAudit.IsEnabled = false;
                }
                else
                {
                    // The entry was not changed, so the list keeps it.
                    App.AuditMainDeletedId = 0;
                    DisplayAlert("تنبيه", "هناك خطأ في الاتصال.. الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
                }

            });
        }

        /// <summary>
        /// Turns back on every input that the "UpdateComplete" success branch disabled.
        /// </summary>
        protected override void OnAppearing()
        {
            txtSubject.IsEnabled = true;
            txtCat.IsEnabled = true;
            txtSubject.IsEnabled = true;
            txtSubject.IsEnabled = true;
            txtBody.IsEnabled = true;
            btnAudit.IsEnabled = true;
            btnDelete.IsEnabled = true;
            btnUpdate.IsEnabled = true;
            btnUpdateAudit.IsEnabled = true;
        }

        protected override void OnDisappearing()
        {
            // Only a page taken off the navigation stack lets go of its messages.
            if (Navigation.NavigationStack.Contains(this))
                return;
            MessagingCenter.Unsubscribe<App, CatogryPageModel>(Application.Current, "Audit Details");
            MessagingCenter.Unsubscribe<App, string>(Application.Current, "Audit Cat");
            MessagingCenter.Unsubscribe<App, string>(Application.Current, "UpdateComplete");
        }

        /// <summary>
        /// Marks the entry for deletion without looking at the edited fields, so text typed on the
        /// page is not sent.
        /// </summary>
        async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
            // Status 99 here, against 0 for an update and 1 for either audit button.
            _details.active_or_not = 99;
            viewModel.Details = _details;
            viewModel.UpdateCommand.Execute(null);
            // Set before the result is known; a failed "UpdateComplete" resets it to 0.
            App.AuditMainDeletedId = _details.id;

        }

        /// <summary>
        /// Saves the edits with status 0, after the category lookup succeeds.
        /// </summary>
        async void BtnUpdate_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
            // The category is found by exact subject text, and the first match wins; for example,
            // text "A" matches only an item whose subject is "A".
            var catDb = App.HomePageItems.Where((o) => o.subject == txtCat.Text).FirstOrDefault();
            if (CategoryMissing(catDb))
                return;
            _details.active_or_not = 0;
            _details.CatogryId = catDb.id;
            _details.subject = txtSubject.Text;
            _details.Details = txtBody.Text;
            viewModel.Details = _details;
            viewModel.UpdateCommand.Execute(null);
            App.AuditMainDeletedId = _details.id;

        }

        /// <summary>
        /// When no category matches txtCat, the loading message is hidden and the row is marked, so
        /// that nothing is sent.
        /// </summary>
        bool CategoryMissing(HomePageColors catDb)
        {
            if (catDb != null)
                return false;
            MessagingCenter.Send((App)Application.Current, "Hide Message");
            stackCat.BackgroundColor = Color.Red;
            return true;
        }

        private void TxtCat_Unfocused(object sender, FocusEventArgs e)
        {
            // Turns the entry back on after TxtCat_Focused disabled it to open the picker.
            txtCat.IsEnabled = true;
        }

        private void TxtCat_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only non-empty text clears the red mark; emptying the field leaves the current
            // colour.
            if (txtCat.Text != null && txtCat.Text != string.Empty)
            {
                stackCat.BackgroundColor = Color.White;
            }
        }

        async void TxtCat_Focused(object sender, FocusEventArgs e)
        {
            // Disabling the entry keeps it from being typed in, so the category comes from the
            // picker popup.
            txtCat.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new PopUpCatogary("Audit"), true);
        }

        /// <summary>
        /// Same steps as BtnUpdate_Clicked, but it sends status 1.
        /// </summary>
        async void BtnAudit_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
            var catDb = App.HomePageItems.Where((o) => o.subject == txtCat.Text).FirstOrDefault();
            if (CategoryMissing(catDb))
                return;
            _details.active_or_not = 1;
            _details.CatogryId = catDb.id;
            _details.subject = txtSubject.Text;
            _details.Details = txtBody.Text;
            viewModel.Details = _details;
            viewModel.UpdateCommand.Execute(null);
            App.AuditMainDeletedId = _details.id;
        }

        /// <summary>
        /// Identical to BtnAudit_Clicked; both send status 1 with the edited fields.
        /// </summary>
        async void BtnUpdateAudit_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
            var catDb = App.HomePageItems.Where((o) => o.subject == txtCat.Text).FirstOrDefault();
            if (CategoryMissing(catDb))
                return;
            _details.active_or_not = 1;
            _details.CatogryId = catDb.id;
            _details.subject = txtSubject.Text;
            _details.Details = txtBody.Text;
            viewModel.Details = _details;
            viewModel.UpdateCommand.Execute(null);
            App.AuditMainDeletedId = _details.id;

        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // A latitude of 0 is read as "no location", so an entry at latitude "0" gets the alert
            // instead of a map.
            if(Convert.ToDouble(_details.Latitude) != 0)
            {
                // Opens Google Maps searching the point and centred on it at zoom 12, for example
                // 30.1,31.2 gives a search for 30.1,31.2 at @30.1,31.2,12z.
                Device.OpenUri(new Uri($"https://www.google.com/maps/search/{_details.Latitude},{_details.Longitude}/@{_details.Latitude},{_details.Longitude},12z"));
            }
            else
            {
                await DisplayAlert("تنبيه", "لا تتوفر بيانات لهذا الموقع", "إغلاق");
            }
        }
    }
}
