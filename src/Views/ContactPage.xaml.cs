/*
 * Collects a comment and sends it through DBConn.LanviFen.AddComment. When Helpers.Settings holds
 * a phone number, the saved phone, user name and Gov appear as read-only labels; otherwise the
 * user types them into entries. The constructor and OnAppearing both make that choice and set
 * IsRegisterd, and BtnAdd_Clicked reads that flag to pick labels or entries as its source. The Gov
 * value comes from a PopUpPicker opened when its entry gains focus, and the picker reports back
 * through the "Add Comment" message subscribed here. While a comment is being sent a PopupMessage
 * popup is pushed, and every result branch sends "Hide Message" before showing its alert.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        /// <summary>
        /// Chosen in the constructor and again on every appearance, so it decides which fields
        /// BtnAdd_Clicked submits for the login saved when the page was last shown.
        /// </summary>
        bool IsRegisterd = false;

        /// <summary>
        /// A null or empty PhoneNo counts as not logged in. In that case the entries are shown and
        /// emptied, so the empty-string checks in BtnAdd_Clicked start from a blank form.
        /// </summary>
        public ContactPage()
        {
            InitializeComponent();
            if (Helpers.Settings.PhoneNo != null && Helpers.Settings.PhoneNo != string.Empty)
            {
                lblPhone.IsVisible = true; txtPhone.IsVisible = false;
                lblUserName.IsVisible = true; txUserName.IsVisible = false;
                lblGov.IsVisible = true; txtGov.IsVisible = false;
                lblPhone.Text = Helpers.Settings.PhoneNo;
                lblUserName.Text = Helpers.Settings.UserName;
                lblGov.Text= Helpers.Settings.Gov;
                IsRegisterd = true;
            }
            else
            {
                lblPhone.IsVisible = false; txtPhone.IsVisible = true;
                lblUserName.IsVisible = false; txUserName.IsVisible = true;
                lblGov.IsVisible = false; txtGov.IsVisible = true;
                txtBody.Text = string.Empty;
                txtGov.Text = string.Empty; txUserName.Text = string.Empty; txtPhone.Text = string.Empty;
                IsRegisterd = false;
            }
             // The picker sends its chosen value under "Add Comment" with the App as sender. The
             // handler writes the value into txtGov and clears any red highlight left on the Gov
             // row by a failed submit.
             MessagingCenter.Subscribe<App, string>(Application.Current, "Add Comment", (sender, arg) =>
              {
                  txtGov.Text = arg;
                  stackGov.BackgroundColor = Color.White;
              });
           
        }

        protected override void OnAppearing()
        {
            // The same check runs again on every appearance, so a login that happened after the
            // page was built changes what is shown and which fields are submitted.
            if (Helpers.Settings.PhoneNo != string.Empty && Helpers.Settings.PhoneNo != null)
            {
                lblPhone.IsVisible = true; txtPhone.IsVisible = false;
                lblUserName.IsVisible = true; txUserName.IsVisible = false;
                lblGov.IsVisible = true; txtGov.IsVisible = false;
                lblPhone.Text = Helpers.Settings.PhoneNo;
                lblUserName.Text = Helpers.Settings.UserName;
                lblGov.Text = Helpers.Settings.Gov;
                // Only the body is typed when logged in, so only its highlight and text are reset
                // on this path.
                stackBody.BackgroundColor = Color.White;
                txtBody.Text = string.Empty;
                btnAdd.IsEnabled = true;
                IsRegisterd = true;
            }
            else
            {
                IsRegisterd = false;
                lblPhone.IsVisible = false ;txtPhone.IsVisible = true;
                lblUserName.IsVisible = false; txUserName.IsVisible = true;
                lblGov.IsVisible = false; txtGov.IsVisible = true;


                // Clears the red highlights from a previous failed submit and empties every entry,
                // so the page always reappears with a blank form.
                stackPhone.BackgroundColor = Color.White;
                stackUserName.BackgroundColor = Color.White;
                stackGov.BackgroundColor = Color.White;
                stackBody.BackgroundColor = Color.White;
                txtPhone.Text = string.Empty;txtGov.Text = string.Empty; txUserName.Text = string.Empty;txtBody.Text = string.Empty;
                btnAdd.IsEnabled = true;
            }
        }
        void TxtPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
          
        }

        /// <summary>
        /// Turns the entry back on after TxtGov_Focused disabled it, so a later tap can focus it
        /// and open the picker again.
        /// </summary>
        private void TxtGov_Unfocused(object sender, FocusEventArgs e)
        {
            txtGov.IsEnabled = true;
        }

        /// <summary>
        /// Resets the Gov row's highlight to white whenever its text changes, including when the
        /// picker's message writes into it.
        /// </summary>
        void TxtGov_TextChanged(object sender, TextChangedEventArgs e)
        {

            if ( txtGov.Text != null || txtGov.Text != string.Empty)
            {
                stackGov.BackgroundColor = Color.White;
            }

        }

        async void TxtGov_Focused(object sender, FocusEventArgs e)
        {
            // The entry is disabled before the picker opens, so the Gov value is chosen from the
            // "Comments" popup rather than typed.
            txtGov.IsEnabled = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopUpPicker("Comments"), true);
        }

        /// <summary>
        /// Phone, user name and Gov come from the entries when IsRegisterd is false and from the
        /// labels when it is true. The body always comes from txtBody.
        /// </summary>
        private async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            if (IsRegisterd == false)
            {
                // If any one of the four entries is empty, all four rows turn red, not just the
                // empty one. Nothing is sent, and the typed text stays in place for correction.
                if (txtPhone.Text == string.Empty || txtGov.Text == string.Empty || txUserName.Text == string.Empty || txtBody.Text == string.Empty)
                {
                    stackPhone.BackgroundColor = Color.Red;
                    stackUserName.BackgroundColor = Color.Red;
                    stackGov.BackgroundColor  = Color.Red;
                    stackBody.BackgroundColor = Color.Red;
                }
                else
                {


                    // Connectivity is checked before the progress popup is pushed. When offline,
                    // only an alert appears and the typed values are kept for another try.
                    if (Helpers.CheckInternet.Connected())
                    {
                       await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                       
                        // AddComment runs only after the popup has been pushed, and the branches
                        // below send "Hide Message" only after this await returns.
                        string result = await DBConn.LanviFen.AddComment(txtPhone.Text, txUserName.Text, txtGov.Text, txtBody.Text);
                        // The reply is matched against three exact strings, and any other reply
                        // falls to default, which shows a connection warning. Every branch clears
                        // all four entries and re-enables btnAdd, so after a rejection an
                        // unregistered user must retype everything.
                        switch (result)
                        {
                            case "Not Valid":
                                MessagingCenter.Send(Application.Current as App, "Hide Message");

                                await DisplayAlert("تنبيه", "البيانات المسجله غير متوافقه مع شروط ارسال التعليق", "إغلاق");
                                txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                                btnAdd.IsEnabled = true;
                                break;
                            case "CommentAddedBefore":
                                MessagingCenter.Send(Application.Current as App, "Hide Message");

                                await DisplayAlert("تنبيه", "تم إضافة هذا التعليق سابقا. ", "إغلاق");
                                txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                                btnAdd.IsEnabled = true;
                                break;
                            case "Added Successfully":
                                MessagingCenter.Send(Application.Current as App, "Hide Message");

                                await DisplayAlert("مبروك", "تم إضافة التعليق بنجاح...... شكرا لتعاونكم معنا", "إغلاق");
                                txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                                btnAdd.IsEnabled = true;
                                break;
                            default:
                                MessagingCenter.Send(Application.Current as App, "Hide Message");

                                await DisplayAlert("تحذير", "هناك خطأ في الإتصال.... الرجاء التأكد من وجود انترنت", "إغلاق");
                                txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                                btnAdd.IsEnabled = true;
                                break;
                        }
                      
                    }
                    else
                    {
                        await DisplayAlert("", "لا يوجد أتصال ", "إغلاق");
                    }

                }
            }
            else
            {
                // On the logged-in path no empty-field check runs, so the saved phone, user name
                // and Gov are sent even when txtBody is empty.
                if (Helpers.CheckInternet.Connected())
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                    // The labels were filled from Helpers.Settings on the last appearance, so a
                    // change to the settings made while the page stays visible is not sent.
                    string result = await DBConn.LanviFen.AddComment(lblPhone.Text, lblUserName.Text, lblGov.Text, txtBody.Text);
                    switch (result)
                    {
                        case "Not Valid":
                            MessagingCenter.Send(Application.Current as App, "Hide Message");

                            await DisplayAlert("", "البيانات المسجله غير متوافقه مع شروط ارسال التعليق", "إغلاق");
                            // The clearing here only changes the hidden entries and the body. The
                            // labels keep the saved values, ready for the next comment.
                            txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                            btnAdd.IsEnabled = true;
                            break;
                        case "CommentAddedBefore":
                            MessagingCenter.Send(Application.Current as App, "Hide Message");

                            await DisplayAlert("", "تم إضافة هذا التعليق سابقا. ", "إغلاق");
                            txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                            btnAdd.IsEnabled = true;
                            break;
                        case "Added Successfully":
                            MessagingCenter.Send(Application.Current as App, "Hide Message");

                            await DisplayAlert("مبروك", "تم إضافة التعليق بنجاح...... شكرا لتعاونكم معنا", "إغلاق");
                            txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                            btnAdd.IsEnabled = true;
                            break;
                        default:
                            MessagingCenter.Send(Application.Current as App, "Hide Message");

                            // On this path the default branch shows a database-entry error rather
                            // than the connection warning used for unregistered users.
                            await DisplayAlert("", "هناك خطأ في أدخال البيانات الى قاعده البيانات... الرجاء المحاوله لاحقا", "إغلاق");
                            txtGov.Text = string.Empty; txtBody.Text = string.Empty; txtPhone.Text = string.Empty; txUserName.Text = string.Empty;
                            btnAdd.IsEnabled = true;
                            break;
                    }
                }
                else
                {  MessagingCenter.Send(Application.Current as App, "Hide Message");

                    await DisplayAlert("", "لا يوجد أتصال ", "إغلاق");
                }
            }

        }
    }
}
