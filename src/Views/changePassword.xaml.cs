/*
 * Lets a signed-in user change their password from three entry fields. The update handler checks
 * that all fields are filled, checks the old password locally with Settings.PasswordMatches,
 * checks that the new password and its confirmation agree, and only then calls
 * LanviFen.ChangePassword. Feedback appears as MessagesPolicy popups built from a
 * popupMessageDetails. Each entry's TextChanged handler paints its surrounding layout red while
 * the entry is empty and white otherwise. On success the stored session values are blanked and
 * "LogOutPage" is sent through MessagingCenter.
 */
using System;
using Rg.Plugins.Popup.Services;
using LorvoNia.DBConn;
using LorvoNia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class changePassword : ContentPage
    {
        public changePassword()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // Clearing the fields each time the page appears keeps an earlier attempt's passwords
            // from staying on screen.
            txtOldPassword.Text = string.Empty;
            txtNewPassword.Text = string.Empty;
            txtConfirmPassword.Text = string.Empty;
        }
        /// <summary>
        /// This function is to send a request to change uesr password.
        /// </summary>
        async void BtnUpdate_Clicked(object sender, EventArgs e)
        {
            // Null and empty are both rejected here. After this, the checks run in order (old
            // password, new/confirm match, connectivity), and each one returns early with its own
            // popup.
            if (txtOldPassword.Text != null && txtOldPassword.Text != string.Empty &&
                txtNewPassword.Text != null && txtNewPassword.Text != string.Empty &&
                txtConfirmPassword.Text != null && txtConfirmPassword.Text != string.Empty)
            {
                // The old password is checked before any network call, so a wrong old password
                // stops here without a request being sent.
                if (!Settings.PasswordMatches(txtOldPassword.Text))
                {
                    popupMessageDetails MD = new popupMessageDetails();
                    MD.BGcolor = "#FFFFFF";
                    MD.TXTColor = "#000000";
                    MD.BTNColor = "#000000";
                    MD.BTNTextColor = "#FFFFFF";
                    MD.Subject = "تحذير";
                    MD.Detials = "كلمة السر القديمة غير مطابقة لكلمة السر التي قمت بكتابتها"
                        + " .... " +
                          "الرجاء التأكد من كلمة السر ثم المحاوله لاحقا";

                    // The return right after this popup means the new and confirm fields are not
                    // compared on this attempt.
                    await PopupNavigation.Instance.PushAsync(new MessagesPolicy(MD), true);

                    return;
                }

                // String != is an ordinal comparison, so case differences and trailing spaces make
                // the two entries count as different.
                if (txtNewPassword.Text != txtConfirmPassword.Text)
                {

                    string details = "كلمة السر الجديده غير مطابقة لتأكيد كلمة السر .";
                    popupMessageDetails MD = new popupMessageDetails();
                    MD.BGcolor = "#FFFFFF";
                    MD.TXTColor = "#000000";
                    MD.BTNColor = "#000000";
                    MD.BTNTextColor = "#FFFFFF";
                    MD.Subject = "تحذير";
                    MD.Detials = details;
                    // Both the new and confirm layouts are marked because either entry could hold
                    // the typo.
                    stackConfirm.BackgroundColor = Color.Red;
                    stackNew.BackgroundColor = Color.Red;
                    await PopupNavigation.Instance.PushAsync(new MessagesPolicy(MD), true);

                    return;
                }

                if (CheckInternet.Connected())
                {

                    // A waiting popup is pushed before the request. Both result branches below
                    // send "Hide Message" first, so the same signal goes out whatever the reply.
                    await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                    string ret = await LanviFen.ChangePassword(Settings.PhoneNo, txtOldPassword.Text, txtNewPassword.Text);
                    // Only the exact reply "Done" counts as success. Any other string, including
                    // an empty one, takes the connection-error branch.
                    if (ret == "Done")
                    {
                        MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "Hide Message");
                        popupMessageDetails MD = new popupMessageDetails();
                        MD.BGcolor = "#FFFFFF";
                        MD.TXTColor = "#000000";
                        MD.BTNColor = "#000000";
                        MD.BTNTextColor = "#FFFFFF";
                        MD.Subject = "مبروك";
                        MD.Detials = "تم تعديل الباسورد بإمكانك الخروج من البرنامج و استخدم الباسورد الجديد";
                        stackConfirm.BackgroundColor = Color.Red;
                        stackNew.BackgroundColor = Color.Red;
                        await PopupNavigation.Instance.PushAsync(new MessagesPolicy(MD), true);
                        // The success popup is awaited before these lines, so it is pushed before
                        // the stored phone number, password, name and type are blanked and
                        // "LogOutPage" is sent.
                        Settings.PhoneNo = string.Empty;
                        Settings.Passw0rd = string.Empty;
                        Settings.UserName = string.Empty;
                        Settings.UserType = string.Empty;
                        MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "LogOutPage");

                    }
                    else
                    {
                        MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "Hide Message");
                        popupMessageDetails MD = new popupMessageDetails();
                        MD.BGcolor = "#FFFFFF";
                        MD.TXTColor = "#000000";
                        MD.BTNColor = "#000000";
                        MD.BTNTextColor = "#FFFFFF";
                        MD.Subject = "تحذير";
                        MD.Detials = "هناك خطأ في الإتصال .... الرجاء التأكد من وجود انترنت";
                        stackConfirm.BackgroundColor = Color.Red;
                        stackNew.BackgroundColor = Color.Red;
                        await PopupNavigation.Instance.PushAsync(new MessagesPolicy(MD), true);
                    }
                }
                else
                {
                    // When offline, a plain page alert is shown instead of a MessagesPolicy popup,
                    // and no request is attempted.
                    await DisplayAlert("", "لا يوجد أتصال ", "إغلاق");
                }
            }
            else
            {

                // All three layouts turn red even if only one field is empty. The TextChanged
                // handlers turn each filled one white again as soon as its text changes.
                stackOld.BackgroundColor = Color.Red;
                stackNew.BackgroundColor = Color.Red;
                stackConfirm.BackgroundColor = Color.Red;



            }
        }

        /// <summary>
        /// This handler reads the entry's current Text rather than the event arguments. Empty or
        /// null text marks the layout red, and any other text marks it white.
        /// </summary>
        private void TxtConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtConfirmPassword.Text == string.Empty || txtConfirmPassword.Text == null)
            {
                stackConfirm.BackgroundColor = Color.Red;
            }
            else
            {
                stackConfirm.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// This applies the same red/white rule to the new-password layout.
        /// </summary>
        private void TxtNewPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNewPassword.Text == string.Empty || txtNewPassword.Text == null)
            {
                stackNew.BackgroundColor = Color.Red;
            }
            else
            {
                stackNew.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// This applies the same rule to the old-password layout, which only the empty-field branch
        /// of the update handler also paints red.
        /// </summary>
        private void TxtOldPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtOldPassword.Text == string.Empty || txtOldPassword.Text == null)
            {
                stackOld.BackgroundColor = Color.Red;
            }
            else
            {
                stackOld.BackgroundColor = Color.White;
            }
        }
    }
}
