/*
 * Drives a registration form: each required field's TextChanged handler keeps a bool flag in step
 * with whether that field is empty, and colours the field's container red or white. The add button
 * reads those flags before anything is sent. A submission must pass four checks in order:
 * connectivity, all five flags set, the terms switch on, and matching passwords. Only then is a
 * waiting popup pushed and the new user sent to the backend. The governorate field is never typed
 * into: focusing it opens a picker popup, and the chosen value returns through a MessagingCenter
 * message that fills the field.
 */
using System;
using Xamarin.Forms;
using LorvoNia.Helpers;
using Rg.Plugins.Popup.Services;
using Plugin.LocalNotifications;
namespace LorvoNia.Views
{
    public partial class RegisterPage : ContentPage
    {
        /// <summary>
        /// One flag per required field, written only by that field's TextChanged handler. They
        /// start false, so until each field has had a non-empty change, the add button treats the
        /// form as incomplete.
        /// </summary>
        bool _gov, _userName, _phoneNo, _password, _confirmPassword;
        public RegisterPage()
        {
            InitializeComponent();
            // The picker opened from TxtGov_Focused delivers its choice under this message name.
            // Setting Text here fires TxtGov_TextChanged, which sets _gov to true.
            MessagingCenter.Subscribe<App, string>(App.Current, "Gov Register User", (sender, arg) => {
                txtGov.Text = arg;
                stackGov.BackgroundColor = Color.White;
            });
        }
        protected override void OnAppearing()
        {
            // Where a field held text, clearing it fires its TextChanged handler, which resets the
            // flag to false and turns the container red. A field that is already empty fires no
            // change, so its flag stays as it was.
            txtGov.Text = string.Empty;
            txtUserName.Text = string.Empty;
            txtPhone.Text = string.Empty;
            txtPassword.Text = string.Empty;
            txtConfirmPassword.Text = string.Empty;
            // Switching off runs SwithAccept_Toggled, which acts only when the switch is on, so no
            // terms popup appears here.
            swithAccept.IsToggled = false;
            btnAdd.IsEnabled = true;
        }

        /// <summary>
        /// Only the path where every check passes reaches the backend; each failed check gives its
        /// own feedback and sends nothing.
        /// </summary>
        async void BtnAdd_Clicked(object sender, EventArgs e)
        {
            if (CheckInternet.Connected())
            {
                // On failure all five containers turn red, including ones that are filled, because
                // only the combined result is known here.
                if (_gov && _userName && _phoneNo && _password && _confirmPassword)
                {
                    if (swithAccept.IsToggled)
                    {
                        // Plain string equality, so case and trailing spaces matter; on a mismatch
                        // both password containers turn red.
                        if (txtPassword.Text == txtConfirmPassword.Text)
                        {
                            stackPassword.BackgroundColor = Color.White;
                            stackConfirmPassword.BackgroundColor = Color.White;
                            await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                            // The result is matched as a literal status string; any other text
                            // falls to the default branch.
                            string checkResult = await DBConn.LanviFen.NewUser(txtPhone.Text, txtPassword.Text, txtUserName.Text, txtGov.Text);
                            switch (checkResult)
                            {
                                case "Added Successfully":
                                    // Each branch sends this message before its alert, pairing
                                    // with the popup pushed above.
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("مبروك", "تمت عملية الإدخال بنجاح. سوف يتم تدقيق المعلومات و أعتمادها من قبل الأدمن", "إغلاق");
                                    // Setting null fires the TextChanged handlers, which treat
                                    // null like empty, so all flags reset and the form must be
                                    // filled again.
                                    txtGov.Text = null;
                                    txtUserName.Text = null;
                                    txtPassword.Text = null;
                                    txtConfirmPassword.Text = null;
                                    txtPhone.Text = null;
                                    swithAccept.IsToggled = false;
                                    break;
                                // The phone number is already registered; the form is cleared the
                                // same way as on success.
                                case "UsedBefore":
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تنبيه", "رقم الهاتف مسجل لدينا سابقا. الرجاء التأكد من الرقم و المحاوله لاحقا", "إغلاق");
                                    txtGov.Text = null;
                                    txtUserName.Text = null;
                                    txtPassword.Text = null;
                                    txtConfirmPassword.Text = null;
                                    txtPhone.Text = null;
                                    swithAccept.IsToggled = false;

                                    break;
                                // Typed values are kept so the user can retry. The switch is
                                // turned off, so accepting the terms again reopens the terms
                                // popup.
                                default:
                                    MessagingCenter.Send<App>((App)Application.Current, "Hide Message");
                                    await DisplayAlert("تنبيه", "هناك خطأ في الأتصال... الرجاء التأكد من وجود انترنت", "إغلاق");
                                    swithAccept.IsToggled = false;
                                    break;
                            }
                        }
                        else
                        {
                            stackPassword.BackgroundColor = Color.Red;
                            stackConfirmPassword.BackgroundColor = Color.Red;
                        }
                    }
                    else
                    {
                        // Reuses the terms popup type, here set up as a white warning with one
                        // close button. Afterwards the switch is marked red and focused.
                        popupMessageDetails obj = new popupMessageDetails();
                        obj.BGcolor = "#FFFFFF";
                        obj.TXTColor = "#000000";
                        obj.Subject = "تحذير";
                        obj.Detials = "الرجاء الموافقه على شروط الإشتراك قبل الأشتراك معنا";
                        obj.BTNColor = "#000000";
                        obj.BTNTextColor = "#FFFFFF";
                        obj.BTNText = "إغلاق";
                        await PopupNavigation.Instance.PushAsync(new MessagesPolicy(obj), true);
                        swithAccept.BackgroundColor = Color.Red;
                        swithAccept.Focus();
                    }
                }
                else
                {
                    stackGov.BackgroundColor = Color.Red;
                    stackUserName.BackgroundColor = Color.Red;
                    stackPhone.BackgroundColor = Color.Red;
                    stackPassword.BackgroundColor = Color.Red;
                    stackConfirmPassword.BackgroundColor = Color.Red;
                }
            }
            else
            {
                // With no connection, nothing is validated and a local notification is shown
                // instead of an in-page alert.
                CrossLocalNotifications.Current.Show("تنبيه", "الرجاء التأكد من وجود انترنت ثم المحاوله ثانيا");
            }
        }

        void TxtUserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null and empty both count as missing; whitespace-only text is accepted, and the
            // other field handlers use the same rule.
            if (txtUserName.Text == null || txtUserName.Text == string.Empty)
            { stackUserName.BackgroundColor = Color.Red; _userName = false; }
            else { stackUserName.BackgroundColor = Color.White; _userName = true; }
        }

        void TxtPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtPhone.Text == null || txtPhone.Text == string.Empty)
            { stackPhone.BackgroundColor = Color.Red; _phoneNo = false; }
            else { stackPhone.BackgroundColor = Color.White; _phoneNo = true; }
        }

        void TxtPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtPassword.Text == null || txtPassword.Text == string.Empty)
            { stackPassword.BackgroundColor = Color.Red; _password = false; }
            else { stackPassword.BackgroundColor = Color.White; _password = true; }
        }

        void TxtConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtConfirmPassword.Text == null || txtConfirmPassword.Text == string.Empty)
            { stackConfirmPassword.BackgroundColor = Color.Red; _confirmPassword = false; }
            else { stackConfirmPassword.BackgroundColor = Color.White; _confirmPassword = true; }
        }

        /// <summary>
        /// Runs on every toggle, including the programmatic resets to false elsewhere. Only
        /// switching on shows the terms, and it also clears the red marking set by BtnAdd_Clicked.
        /// </summary>
        async void SwithAccept_Toggled(object sender, ToggledEventArgs e)
        {
            if (swithAccept.IsToggled)
            {
                swithAccept.BackgroundColor = Color.Transparent;
                popupMessageDetails obj = new popupMessageDetails();
                obj.BGcolor = "#ffff99";
                obj.TXTColor = "#000000";
                obj.Subject = "شروط و ضوابط الإِشتراك";
                obj.Detials = "شكرا لإشتراككم معنا\n" +
                    "هذه الموقع خدمي يهدف للمنفعة العامة, بإمكانكم الأشتراك و تسجيل المواقع التي ترغبون بها في أي مكان داخل العراق.., سيتم تدقيقها من المشرفين على الموقع. و إعتمادها او رفضها ." +
                    "في حال تسجيلك اكثر من 50 موقع مقبول من قبل المشرفين سيتم تحويل إشتراكك من مستخدم الى مشرف , عند تحويل حسابك الى مشرف , بإمكانكم تدقيق و إعتماد المواقع المسجله من قبل المستخدمين." +
                    "جميع المواقع يتم تأشيرها في النظام بإسم المستخدم الذي قام بتسجيل الموقع و المشرف الذي وافق على إعتماد المحل الصحيح للموقع. في حال وجود اي مشكله اوشكوى عن الموقع سيتم حذف الموقع\n" +
                    "لا يتحمل المسؤولون على هذا الموقع أي مسؤوليه قانونيه او ادبيه لأي موقع تم إدخاله من قبل المستخدمين. \n\n" +
                    "شاكرين تعاونكم معنا لخدمه الصالح العام\n" +
                    "إداره النظام \n" +
                    "(info@service-portal.example)";
                obj.BTNColor = "#ffcc00";
                obj.BTNTextColor = "#000000";
                obj.BTNText = "موافق على الشروط";
                await PopupNavigation.Instance.PushAsync(new MessagesPolicy(obj), true);
            }
        }

        /// <summary>
        /// Disabling the entry as it gains focus stops typed input; its value arrives only through
        /// the message handled in the constructor.
        /// </summary>
        async void TxtGov_Focused(object sender, FocusEventArgs e)
        {
            txtGov.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new PopUpPicker("Register"), true);
        }

        /// <summary>
        /// Re-enables the entry so a later tap can focus it and open the picker again.
        /// </summary>
        void TxtGov_Unfocused(object sender, FocusEventArgs e)
        {
            txtGov.IsEnabled = true;
        }

        /// <summary>
        /// Fires both when the picker message fills the field and when the form is cleared, keeping
        /// _gov in step with the text.
        /// </summary>
        void TxtGov_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtGov.Text == null || txtGov.Text == string.Empty)
            { stackGov.BackgroundColor = Color.Red; _gov = false; }
            else { stackGov.BackgroundColor = Color.White; _gov = true; }
        }
    }
}
