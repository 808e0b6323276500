/*
 * Drives the app through text scripts, one command per line, against the shared server fixture,
 * then checks the logged output and the records the server stores. Each Run call starts in a new
 * folder, so only the server's data carries over between runs. After returns the output that
 * follows the nth occurrence of a command, counted from zero, which ties each alert to the tap
 * that caused it. The tests cover adding a place, listing the places awaiting audit, and storing
 * audit decisions.
 */
using Xunit;
using static LorvoNia.Tests.PhoneRun;

namespace LorvoNia.Tests
{
    // Jobs 8, 13 and 14, typed into the phone stand-in against the server replacement.
    public class PlacesJobTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Logs in with the admin account and opens menu row 4, which the audit tests expect to
        /// land on the AuditMain list.
        /// </summary>
        const string Admin = "pick ListViewMenu 1\ntype txtPhoneNo 07801234567\ntype txtPassword admin1\ntap btnLogin\npick ListViewMenu 4\n";
        /// <summary>
        /// Logs in with an ordinary account and opens menu row 1, the screen the add tests type
        /// into.
        /// </summary>
        const string NewPlace = "pick ListViewMenu 1\ntype txtPhoneNo 07701234567\ntype txtPassword 1234\ntap btnLogin\npick ListViewMenu 1\n";
        /// <summary>
        /// Opens the category menu, picks row 14, confirms, and then moves focus to the subject box
        /// so the script can type the subject next.
        /// </summary>
        const string Category = "focus txtCat\npick ListViewMenu 14\ntap btnSelect\nfocus txtSubject\n";
        readonly ServerFixture server;
        public PlacesJobTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void NewPlaceIsSentWithThePositionOnceAndNeedsEveryField()
        {
            // Taps btnAdd three times: first with nothing filled, then with category, subject and
            // body, then after changing the governorate but reusing the subject; the gps argument
            // supplies the device position.
            var output = Run(server.Url, Build.NewFolder(), NewPlace + "tap btnAdd\n" + Category
                + "type txtSubject مطعم الجادرية\ntype txtBody مشويات\ntap btnAdd\n"
                + "focus txtGov\npick ListViewMenu 8\ntap btnSelect\n" + Category + "type txtSubject مطعم الجادرية\ntap btnAdd\n",
                gps: "33.2712,44.3801");
            Assert.Contains("[alert] تحذير: الرجاء ملئ جميع الحقول قبل الإضافة", After(output, "tap btnAdd", 0));
            Assert.Contains("marked red: stackCat", After(output, "tap btnAdd", 0));
            Assert.Contains("[alert] مبروك: تمت عملية الإدخال بنجاح", After(output, "tap btnAdd", 1));
            // The third add differs only in governorate, yet it is still expected to be rejected
            // as already entered.
            Assert.Contains("[alert] تحذير: تم إدخال هذا العنوان سابقا", After(output, "tap btnAdd", 2));
            var stored = server.Get("/api/XAuditPage?id=3&Location=0&step=50&all=yes");
            Assert.Contains("\"subject\":\"مطعم الجادرية\",\"Gov\":\"بغداد\"", stored);
            // Takes the new record's id from the audit listing JSON so that its details can be
            // fetched.
            var id = System.Text.RegularExpressions.Regex.Match(stored, "\"id\":(\\d+),\"subject\":\"مطعم الجادرية\"").Groups[1].Value;
            var place = server.Get("/api/XXDetails/K/" + id);
            // The stored coordinates must match the gps argument as text, 33.2712 and 44.3801.
            Assert.Contains("\"Latitude\":\"33.2712\",\"Longitude\":\"44.3801\"", place);
            Assert.Contains("\"Details\":\"مشويات\"", place);

            // A 0,0 position is expected to count as no fix and to block the add with the location
            // warning.
            var noFix = Run(server.Url, Build.NewFolder(), NewPlace + Category + "type txtSubject مطعم آخر\ntap btnAdd\n", gps: "0,0");
            Assert.Contains("[alert] تحذير: الجهاز لم يحدد الموقع بصوره صحيحة", After(noFix, "tap btnAdd"));
        }

        [Fact]
        public void AuditListShowsTheWaitingPlacesOfTheGovernorate()
        {
            var output = Run(server.Url, Build.NewFolder(), Admin + "scroll myListView\nfocus txtGov\n");
            var list = After(output, "pick ListViewMenu 4");
            Assert.Contains("[page] AuditMain", list);
            // Seven rows on first load and ten after scrolling show that the list loads more rows
            // when it is scrolled.
            Assert.Equal(7, RowCount(list));
            Assert.DoesNotContain("البصرة", list);
            Assert.Equal(10, RowCount(After(output, "scroll myListView")));
            // Row gives the menu index of the Basra entry, so the second run can pick it by
            // position.
            var basra = Row(After(output, "focus txtGov"), "البصرة");
            output = Run(server.Url, Build.NewFolder(), Admin + $"focus txtGov\npick ListViewMenu {basra}\ntap btnSelect\npick myListView 0\nback\npick myListView 0\n");
            var picked = After(output, "tap btnSelect");
            Assert.Equal(1, RowCount(picked));
            Assert.Contains("مطعم البصرة البحري | البصرة", picked);
            Assert.Contains("[page] AuditPage: مطعم البصرة البحري", After(output, "pick myListView 0", 0));
            Assert.Contains("[page] AuditPage: مطعم البصرة البحري", After(output, "pick myListView 0"));
        }

        [Fact]
        public void AuditPageStoresEachDecisionAndTheListDropsThePlace()
        {
            // Each of four places gets one decision: delete after opening the map, a category
            // change then audit, a subject edit then update, and an audit with no changes.
            var output = Run(server.Url, Build.NewFolder(), Admin
                + "pick myListView 0\ntap الخارطه\ntap btnDelete\nback\n"
                + "pick myListView 0\nfocus txtCat\npick ListViewMenu 2\ntap btnSelect\ntap btnAudit\nback\n"
                + "pick myListView 0\nfocus txtSubject\ntype txtSubject عيادة نادية\ntap btnUpdate\nback\n"
                + "pick myListView 0\ntap btnUpdateAudit\nback\n");
            var page = After(output, "pick myListView 0", 0);
            Assert.Contains("[page] AuditPage: مطعم جديد في الكرادة", page);
            Assert.Contains("entry txtCat: \"كفتريات - مطاعم\"", page);
            Assert.Contains("[open] https://www.google.com/maps/search/33.3200,44.3700/@33.3200,44.3700,12z", output);
            Assert.Contains("[alert] مبروك: تمت عمليه التدقيق بنجاح", After(output, "tap btnDelete"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(After(output, "tap btnUpdateAudit"), "تمت عمليه التدقيق بنجاح"));
            // Stored results for each record: delete stores 99, audit stores 1 with the chosen
            // category, and a plain update keeps the place waiting at 0.
            Assert.Contains("\"active_or_not\":99", server.Get("/api/XXDetails/K/145"));
            Assert.Contains("\"CatogryId\":9,\"active_or_not\":1", server.Get("/api/XXDetails/K/146"));
            Assert.Contains("\"active_or_not\":0,\"subject\":\"عيادة نادية\"", server.Get("/api/XXDetails/K/147"));
            Assert.Contains("\"active_or_not\":1,\"subject\":\"محل ملابس الاناقة\"", server.Get("/api/XXDetails/K/148"));
            var list = After(output, "back");
            Assert.Contains("[page] AuditMain", list);
            Assert.DoesNotContain("محل ملابس الاناقة", list);
            Assert.DoesNotContain("مطعم جديد في الكرادة", list);
            Assert.Contains("مستوصف الرحمة", list);

            output = Run(server.Url, Build.NewFolder(), Admin + "pick myListView 0\ntap btnUpdate\npick ListViewMenu 0\npick ListViewMenu 4\ntap btnUpdate\n"
                + "focus txtCat\npick ListViewMenu 2\ntap btnSelect\ntap btnUpdate\n");
            var cleared = After(output, "tap btnUpdate", 1);
            Assert.Contains("[page] AuditPage", cleared);
            Assert.Contains("marked red: stackCat", cleared);
            // No step of the second run may log an error, so failures must show up only as alerts.
            Assert.DoesNotContain("[error]", output);
            var failed = After(output, "tap btnUpdate");
            Assert.Contains("[alert] تنبيه: هناك خطأ في الاتصال", failed);
            Assert.Contains("[page] AuditPage", failed);
        }
    }
}
