/*
 * Code-behind for a page where the user submits a new location in a category and governorate,
 * tagged with the device's GPS coordinates. The governorate and category entries are filled by
 * popups pushed from their Focused handlers; the popups' choices arrive through MessagingCenter
 * subscriptions that the constructor sets up. BtnAdd_Clicked checks, in order, the internet
 * connection, the GPS error text, non-zero coordinates and the required fields. It then builds a
 * CatogryAPI from the form and App state, sends it through LanviFen.NewCatogaryShort, and maps the
 * reply string to an alert. OnAppearing resets the form each time the page is shown.
 */
using LorvoNia.DBConn;
using LorvoNia.Helpers;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterNewLocation : ContentPage
    {
        public RegisterNewLocation()
        {
            InitializeComponent();

            // Both subscriptions use Application.Current as the sender filter, so only messages
            // sent by the App instance with these exact names reach the page. The handler writes
            // the chosen text into the entry and clears any red validation highlight.
            MessagingCenter.Subscribe<App, string>(Xamarin.Forms.Application.Current, "Gov New Location", (sender, arg) =>
            {
                txtGov.Text = arg;
                stackGov.BackgroundColor = Color.White;
            });
            MessagingCenter.Subscribe<App, string>(Xamarin.Forms.Application.Current, "Cat New Item", (sender, arg) =>
            {
                txtCat.Text = arg;
                stackCat.BackgroundColor = Color.White;
            });
            // Seeds the governorate entry from the saved Settings.Gov value so a returning user
            // starts with their last governorate.
            if (Settings.Gov != string.Empty || Settings.Gov != null)
            {
                txtGov.Text = Settings.Gov;
            }
            // Every section starts white; BtnAdd_Clicked later turns the three required sections
            // OrangeRed when validation fails.
            stackDetails.BackgroundColor = Color.White;
            stackSubject.BackgroundColor = Color.White;
            stackCat.BackgroundColor = Color.White;
            stackGov.BackgroundColor = Color.White;

        }
        /// <summary>
        /// Runs on every appearance, not just the first. It wipes the category, subject and notes
        /// but keeps the saved governorate, and re-enables btnAdd even if an earlier submit left it
        /// disabled.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Settings.Gov != string.Empty || Settings.Gov != null)
            {
                txtGov.Text = Settings.Gov;
            }
            else
            {
                txtGov.Text = string.Empty;
            }
            txtCat.Text = string.Empty;
            txtSubject.Text = string.Empty;
            txtBody.Text = string.Empty;

            btnAdd.IsEnabled = true;

        }
        private async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            //Internet Connection
            if (CheckInternet.Connected())
            {
                // An empty App.GPSError means location lookup reported no error. Any other text is
                // shown verbatim in the alert below.
                if (App.GPSError == "")
                {
                    // A coordinate of exactly 0 counts as "no fix". For example, Latitude 0 with
                    // Longitude 44 still fails, because both values must be non-zero.
                    if (App.Latitude != 0 && App.Longitude != 0)
                    {
                        // Disabled here to block double submits while awaiting the alert or the
                        // server. It is re-enabled after either branch of the coordinate check,
                        // but not on the GPS-error or no-internet paths, which never disable it.
                        btnAdd.IsEnabled = false;
                        // Category, governorate and subject are required; the notes body is
                        // optional. When validation fails, all three sections are highlighted, not
                        // just the empty ones.
                        if ((txtCat.Text == null || txtCat.Text == string.Empty)
                        || (txtGov.Text == null || txtGov.Text == string.Empty) || (txtSubject.Text == null || txtSubject.Text == string.Empty))
                        {
                            await DisplayAlert("تحذير", "الرجاء ملئ جميع الحقول قبل الإضافة", "إغلاق");
                            stackSubject.BackgroundColor = Color.OrangeRed;
                            stackGov.BackgroundColor = Color.OrangeRed;
                            stackCat.BackgroundColor = Color.OrangeRed;

                        }
                        else
                        {
                            stackSubject.BackgroundColor = Color.White;
                            stackCat.BackgroundColor = Color.White;
                            stackGov.BackgroundColor = Color.White;

                            // FirstOrDefault returns null when txtCat.Text matches no subject in
                            // App.HomePageItems, and catDb.id below then throws; the category
                            // text is expected to come from the PopUpCatogary picker via the "Cat
                            // New Item" message.
                            HomePageColors catDb = App.HomePageItems.Where(O => O.subject == txtCat.Text).FirstOrDefault();
                            CatogryAPI cApi = new CatogryAPI();
                            // An empty body is replaced by a fixed placeholder note, so Details is
                            // never sent empty.
                            string stNotes = "";
                            if (txtBody.Text == null || txtBody.Text == string.Empty)
                            {
                                stNotes = "لا يوجد ملاحظات";
                            }
                            else
                            {
                                stNotes = txtBody.Text;
                            }

                            cApi.CatogryId = catDb.id;
                            cApi.Details = stNotes;
                            cApi.Governarate = txtGov.Text;
                            // The phone number comes from saved Settings, not from the form.
                            cApi.PhoneNo = Settings.PhoneNo;
                            // ToString uses the current culture, so the decimal separator depends
                            // on the device locale.
                            cApi.Latitude = App.Latitude.ToString();
                            cApi.Longitude = App.Longitude.ToString();
                            cApi.subject = txtSubject.Text;
                            // The message popup is pushed before the network call, so it covers
                            // the wait.
                            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                            // The reply is matched as an exact, case-sensitive string. Each
                            // branch, including default, sends "Hide Message" before its alert,
                            // pairing the popup above with a dismiss signal whatever the reply.
                            switch (await LanviFen.NewCatogaryShort(cApi))
                            {
                                case "Added Successfully":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("مبروك", "تمت عملية الإدخال بنجاح. سوف يتم تدقيق المعلومات و أعتمادها من قبل الأدمن", "إغلاق");
                                    txtBody.Text = string.Empty;
                                    txtSubject.Text = string.Empty;
                                    // Only a successful add clears the form. Category and
                                    // governorate are set to null, and the TextChanged handlers
                                    // fire on the change.
                                    txtCat.Text = null;
                                    txtGov.Text = null;
                                    break;

                                case "Not Valid":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تحذير", "البيانات المسجله غير متوافقه مع شروط إضافة الموقع", "إغلاق");
                                    break;

                                case "Added Before":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تحذير", "تم إدخال هذا العنوان سابقا, في حال عدم وجودهه في القائمة معناه انه قيد التدقيق من قبل إدارة الموقع ... شكرا لتعاونكم معنا", "إغلاق");
                                    break;

                                case "Error":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تحذير", "هناك خطأ في قاعده البيانات.. الرجاء المحاوله لاحقا", "إغلاق");
                                    break;

                                case "Not Authorized to Use this Service":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تحذير", "أنت غير مخول لإستخدام هذه الخدمه.... الرجاء الإتصال بإدارة الموقع", "إغلاق");
                                    break;
                                // Any unrecognised reply shows the same message as "Not Authorized
                                // to Use this Service".
                                default:
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تحذير", "أنت غير مخول لإستخدام هذه الخدمه.... الرجاء الإتصال بإدارة الموقع", "إغلاق");
                                    break;
                            }
                        }
                    }
                    else
                    {
                        string stLocate = "الجهاز لم يحدد الموقع بصوره صحيحة\n" +
                        "الرجاء التأكد من الأتي:\n" +
                        "1- جهاز تحديد المواقع شغال في الجهاز\n" +
                        "2- ان لا تكون داخل بنايه او تحت سقف او مظله\n" +
                        "3- ان لا تكون داخل سيارة";
                        await DisplayAlert("تحذير", stLocate, "إغلاق");

                    }

                    // Reached after both a server reply and a location failure, so the user can
                    // retry.
                    btnAdd.IsEnabled = true;
                }
                else
                {
                    await DisplayAlert("", "GPS Error: \n" + App.GPSError, "Close");
                }

            }
            else
            {
                await DisplayAlert("", "الرجاء التأكد من وجود انترنت ثم المحاوله لاحقا", "Close");
            }
        }
        private void PickerCatogary_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (txtCat.Text != null || txtCat.Text == string.Empty)
            {
                stackCat.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Clears the red highlight set by a failed submit as soon as the subject text changes.
        /// </summary>
        private void TxtSubject_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtSubject.Text != null || txtSubject.Text != string.Empty)
            {
                stackSubject.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Undoes the disabling done in TxtGov_Focused.
        /// </summary>
        private void TxtGov_Unfocused(object sender, FocusEventArgs e)
        {
            txtGov.IsEnabled = true;
        }

        private void TxtGov_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtGov.Text != null || txtGov.Text != string.Empty)
            {
                stackGov.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// The entry is disabled while the PopUpPicker popup is pushed, so the governorate is
        /// chosen in the popup rather than typed. The "NewAdd" argument is passed to the popup
        /// unchanged, and the choice returns through the "Gov New Location" subscription.
        /// </summary>
        private async void TxtGov_Focused(object sender, FocusEventArgs e)
        {
            txtGov.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new PopUpPicker("NewAdd"), true);
        }

        private void TxtCat_Unfocused(object sender, FocusEventArgs e)
        {
            txtCat.IsEnabled = true;
        }

        private void TxtCat_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtCat.Text != null || txtCat.Text != string.Empty)
            {
                stackCat.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Same pattern as TxtGov_Focused: PopUpCatogary is opened with "NewAdd", and the choice
        /// returns through the "Cat New Item" subscription. That text must match a HomePageItems
        /// subject when submitted.
        /// </summary>
        private async void TxtCat_Focused(object sender, FocusEventArgs e)
        {
            txtCat.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new PopUpCatogary("NewAdd"), true);
        }
    }
}
