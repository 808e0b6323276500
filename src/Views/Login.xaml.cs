/*
 * A login page that checks connectivity and that the phone and password fields are filled, then
 * awaits DBConn.LanviFen.VerifiyLogin. A non-null result is copied into Settings and broadcast
 * through MessagingCenter as "LoginSucceeded". A null result shows an alert, marks both input
 * frames red and clears the fields. A null or empty Settings.Passw0rd is read, in both the
 * constructor and OnAppearing, as the signal to blank the inputs.
 */
using LorvoNia.Helpers;
using LorvoNia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        LoginViewModel lvm;
        public Login()
        {
            InitializeComponent();
            txtPhoneNo.Focused += TxtPhoneNo_Focused;
            lvm = new LoginViewModel();
            if (Settings.Passw0rd == string.Empty || Settings.Passw0rd == null)
            {
                txtPassword.Text = string.Empty;
                txtPhoneNo.Text = string.Empty;
            }
        }

        private void TxtPhoneNo_Focused(object sender, FocusEventArgs e)
        {
           
        }

        protected override void OnAppearing()
        {
            // This runs each time the page appears. It resets the fields and re-enables btnLogin
            // only while no password is stored in Settings. After a successful login has saved
            // one, the page keeps its current state.
            if (Settings.Passw0rd == string.Empty || Settings.Passw0rd == null)
            {
                txtPassword.Text = string.Empty;
                txtPhoneNo.Text = string.Empty;
                btnLogin.IsEnabled = true;
            }
        }

        async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            if (CheckInternet.Connected() == true)
            {
                // Both fields must be non-null and non-empty. Whitespace-only text still passes
                // this check and is sent to VerifiyLogin.
                if (txtPhoneNo.Text != null && txtPhoneNo.Text != string.Empty && txtPassword.Text != null && txtPassword.Text != string.Empty)
                {
                    stackPassword.BackgroundColor = Color.Transparent;
                    stackUserName.BackgroundColor = Color.Transparent;
                    lblHeader.IsVisible = false;
                    // The spinner is started before the await, so it stays visible for the whole
                    // verification call.
                    waittingCycle.IsVisible = true;
                    waittingCycle.IsRunning = true;

                    var login1 = await DBConn.LanviFen.VerifiyLogin(txtPhoneNo.Text, txtPassword.Text);
                    if (login1 != null)
                    {
                        Settings.PhoneNo = login1.PhoneNo;
                        Settings.Passw0rd = login1.userPassword;
                        Settings.UserName = login1.UserName;
                        Settings.UserType = login1.UserType;
                        Settings.Gov = login1.Governarete;
                        lblHeader.IsVisible = true;
                        waittingCycle.IsVisible = false;
                        waittingCycle.IsRunning = false;
                        // The sender is typed as App, so only subscribers registered for App with
                        // this exact message name receive the Login_Android record.
                        MessagingCenter.Send<App, Models.Login_Android>((App)Application.Current, "LoginSucceeded", login1);
                    }
                    else
                    {
                        lblHeader.IsVisible = true;
                        await DisplayAlert("تحذير", "الرجاء التأكد من رقم الهاتف او إسم المستخدم و المحاوله لاحقا", "إغلاق");
                        waittingCycle.IsVisible = false;
                        waittingCycle.IsRunning = false;
                        stackPassword.BackgroundColor = Color.Red;
                        stackUserName.BackgroundColor = Color.Red;
                        // Clearing the fields raises the TextChanged handlers, which see empty
                        // text and keep both frames red.
                        txtPhoneNo.Text = string.Empty;
                        txtPassword.Text = string.Empty;
                    }
                }
                else
                {
                    lblHeader.IsVisible = true;
                    waittingCycle.IsVisible = false;
                    waittingCycle.IsRunning = false;
                    await DisplayAlert("تحذير", "الرجاء كتابة رقم الهاتف و كلمة السر قبل الضغط على زر تسجيل الدخول", "إغلاق");
                    stackPassword.BackgroundColor = Color.Red;
                    stackUserName.BackgroundColor = Color.Red;
                }
            }
            else
            {
                // When there is no connection, only an alert is shown. The spinner, header and
                // frame colours are left unchanged.
                await DisplayAlert("تحذير", "الرجاء التأكد من وجود انترنت و المحاوله لاحقا", "إغلاق");
            }
        }

        /// <summary>
        /// Any non-empty text turns the frame white, and clearing the field turns it red. For
        /// example, typing a single "0" makes it white, and deleting it makes it red again.
        /// </summary>
        void TxtPhoneNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtPhoneNo.Text != null && txtPhoneNo.Text != string.Empty)
            {
                stackUserName.BackgroundColor = Color.White;
            }
            else { stackUserName.BackgroundColor = Color.Red; }
        }

        void TxtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtPassword.Text != null && txtPassword.Text != string.Empty)
            {
                stackPassword.BackgroundColor = Color.White;
            }
            else { stackPassword.BackgroundColor = Color.Red; }
        }
    }
}
