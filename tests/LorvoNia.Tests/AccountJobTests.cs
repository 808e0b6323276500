/*
 * Drives the app through scripted phone commands (pick, type, tap, menu) against a server that
 * every test in the class shares, then checks the printed alerts, labels and menu entries after
 * given commands. The server's users and comments persist between these tests, and their order is
 * not fixed. So each test that changes server data uses a phone or a text that no other test here
 * relies on. Menu indices depend on login state: as a guest, 1 opens login, 2 registration and 4
 * contact; once logged in, 2 is contact, 3 change password and 4 logout.
 */
using Xunit;
using static LorvoNia.Tests.PhoneRun;

namespace LorvoNia.Tests
{
    // Jobs 5, 6, 7, 9, 10 and 11, typed into the phone stand-in against the server replacement.
    public class AccountJobTests : IClassFixture<ServerFixture>
    {
        const string Login = "pick ListViewMenu 1\ntype txtPhoneNo 07701234567\ntype txtPassword 1234\ntap btnLogin\n";
        readonly ServerFixture server;
        public AccountJobTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void LoginAlertsOnEmptyAndWrongThenTurnsTheMenuIntoTheUsers()
        {
            // Three login attempts run in one go: empty fields, a wrong password, then the right
            // one. The assertions below read the output after the first and the second tap, and
            // the failed attempt clears the phone entry, so the third attempt types it again.
            var output = Run(server.Url, Build.NewFolder(),
                "pick ListViewMenu 1\ntap btnLogin\ntype txtPhoneNo 07701234567\ntype txtPassword bad\ntap btnLogin\n"
                + "type txtPhoneNo 07701234567\ntype txtPassword 1234\ntap btnLogin\nmenu\n");
            Assert.Contains("[alert] تحذير: الرجاء كتابة رقم الهاتف و كلمة السر", After(output, "tap btnLogin", 0));
            var wrong = After(output, "tap btnLogin", 1);
            Assert.Contains("[alert] تحذير: الرجاء التأكد من رقم الهاتف", wrong);
            Assert.Contains("entry txtPhoneNo: \"\"", wrong);
            var menu = After(output, "menu");
            Assert.Contains("label: أحمد علي", menu);
            Assert.Contains("تسجيل موقع جديد", menu);
            Assert.DoesNotContain("تدقيق المواقع الجديدة", menu);
        }

        [Fact]
        public void SavedLoginComesBackAfterARestartAndAResume()
        {
            var folder = Build.NewFolder();
            // The first run only logs in. The second run reuses the same folder, so it starts with
            // the login that the first run saved.
            Run(server.Url, folder, Login);
            var output = Run(server.Url, folder, "menu\nsleep\nresume\nmenu\n");
            Assert.Contains("label: أحمد علي", After(output, "menu", 0));
            Assert.Contains("تسجيل خروج", After(output, "menu"));
            Assert.Contains("label: أحمد علي", After(output, "menu"));
            // The settings file holds one line per key: the key, a tab and the escaped value. This
            // checks that no line stores 1234 under the key Passw0rd in plain form.
            Assert.DoesNotContain("Passw0rd\t1234", System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "LorvoNia", "settings.txt")));
        }

        [Fact]
        public void RegisterNeedsTermsAndMatchingPasswordsAndTakesAPhoneOnce()
        {
            var form = "focus txtGov\npick ListViewMenu 0\ntap btnSelect\nfocus txtUserName\ntype txtUserName زيد\ntype txtPhone 07712345679\ntype txtPassword p1\n";
            // The sequence is: add without accepting the terms (alert), then close. Toggle the
            // switch (the terms text is shown), then close. Add with confirmation p2 against p1
            // (the field is marked red). Fix it and add (success). Then fill the whole form again
            // with the same phone, and the server answers that the phone is already used.
            var output = Run(server.Url, Build.NewFolder(),
                "pick ListViewMenu 2\n" + form + "type txtConfirmPassword p2\ntap btnAdd\ntap btnClose\ntoggle swithAccept\ntap btnClose\ntap btnAdd\n"
                + "type txtConfirmPassword p1\ntap btnAdd\n" + form + "type txtConfirmPassword p1\ntoggle swithAccept\ntap btnClose\ntap btnAdd\n");
            Assert.Contains("الرجاء الموافقه على شروط الإشتراك", After(output, "tap btnAdd", 0));
            Assert.Contains("شروط و ضوابط الإِشتراك", After(output, "toggle swithAccept", 0));
            Assert.Contains("marked red: stackConfirmPassword", After(output, "tap btnAdd", 1));
            Assert.Contains("[alert] مبروك: تمت عملية الإدخال بنجاح", After(output, "tap btnAdd", 2));
            Assert.Contains("[alert] تنبيه: رقم الهاتف مسجل لدينا سابقا", After(output, "tap btnAdd", 3));

            var offline = Run(server.Url, Build.NewFolder(), "pick ListViewMenu 2\ntap btnAdd\n", offline: true);
            Assert.Contains("[notification] تنبيه: الرجاء التأكد من وجود انترنت", offline);
        }

        [Fact]
        public void ContactUsTakesAGuestsFourFieldsOrAUsersText()
        {
            var output = Run(server.Url, Build.NewFolder(),
                "pick ListViewMenu 4\ntap btnAdd\ntype txtPhone 07711110000\ntype txUserName ضيف\nfocus txtGov\npick ListViewMenu 8\ntap btnSelect\n"
                + "type txtBody اقتراح من ضيف\ntap btnAdd\n");
            Assert.Contains("marked red: stackBody", After(output, "tap btnAdd", 0));
            Assert.Contains("[alert] مبروك: تم إضافة التعليق بنجاح", After(output, "tap btnAdd"));
            // A logged-in user's contact page shows the account's phone. Sending the same text
            // twice gets the already-added alert, because the server keeps one comment per phone
            // and text.
            output = Run(server.Url, Build.NewFolder(), "pick ListViewMenu 4\n" + Login + "pick ListViewMenu 2\ntype txtBody رسالة من مستخدم\ntap btnAdd\ntype txtBody رسالة من مستخدم\ntap btnAdd\n");
            Assert.Contains("label: 07701234567", After(output, "pick ListViewMenu 2"));
            Assert.Contains("[alert] مبروك: تم إضافة التعليق بنجاح", output);
            Assert.Contains("[alert] : تم إضافة هذا التعليق سابقا.", After(output, "tap btnAdd"));
        }

        [Fact]
        public void ChangePasswordChecksTheOldAndTheConfirmationThenLogsOut()
        {
            var output = Run(server.Url, Build.NewFolder(),
                "pick ListViewMenu 1\ntype txtPhoneNo 07501234567\ntype txtPassword basra1\ntap btnLogin\npick ListViewMenu 3\n"
                + "type txtOldPassword wrong\ntype txtNewPassword n1\ntype txtConfirmPassword n1\ntap btnUpdate\ntap btnClose\n"
                + "type txtOldPassword basra1\ntype txtConfirmPassword n2\ntap btnUpdate\ntap btnClose\n"
                + "type txtConfirmPassword n1\ntap btnUpdate\nmenu\n");
            Assert.Contains("كلمة السر القديمة غير مطابقة", output);
            Assert.Contains("كلمة السر الجديده غير مطابقة لتأكيد كلمة السر", output);
            Assert.Contains("تم تعديل الباسورد", After(output, "tap btnUpdate"));
            Assert.Contains("تسجيل دخول", After(output, "menu"));
            // After the change, the old password no longer logs in at the server, where a missing
            // user serialises as null. The new password returns the user.
            Assert.Equal("null", server.Get("/api/XLogin_Android/K/07501234567/basra1"));
            Assert.Contains("علي كريم", server.Get("/api/XLogin_Android/K/07501234567/n1"));
        }

        [Fact]
        public void LogoutFromTheMenuBringsBackTheGuestMenu()
        {
            // When logged in, index 4 of the menu is logout, so the menu shown afterwards is the
            // guest's again.
            var output = Run(server.Url, Build.NewFolder(), Login + "pick ListViewMenu 4\nmenu\n");
            var menu = After(output, "menu");
            Assert.Contains("تسجيل دخول", menu);
            Assert.DoesNotContain("أحمد علي", menu);
        }
    }
}
