/*
 * Drives the app by scripted commands against a server that the class shares, and checks the
 * printed pages, rows and alerts. None of these tests changes server data, so their order does not
 * matter. The output echoes each command after "> ", which is how the first test cuts off the rows
 * printed at start-up.
 */
using Xunit;
using static LorvoNia.Tests.PhoneRun;

namespace LorvoNia.Tests
{
    // Jobs 1 to 4 and 12, typed into the phone stand-in against the server replacement.
    public class BrowsingJobTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;
        public BrowsingJobTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void StartOpensTheHomeTilesAndTheGuestMenu()
        {
            var output = Run(server.Url, Build.NewFolder(), "menu\n");
            Assert.StartsWith("[page] ItemsPage", output);
            // All 19 home tiles are listed before the first command runs.
            Assert.Equal(19, RowCount(output.Substring(0, output.IndexOf("> menu"))));
            var menu = After(output, "menu");
            Assert.Contains("تسجيل دخول", menu);
            Assert.Contains("الإِشتراك معنا", menu);
            Assert.DoesNotContain("تسجيل خروج", menu);
        }

        [Fact]
        public void StartOfflineShowsTheNoInternetAlert()
        {
            var output = Run(server.Url, Build.NewFolder(), "show\n", offline: true);
            Assert.Contains("[alert] تنبيه: هذا البرنامج لا يعمل بدون وجود انترنت", output);
        }

        [Fact]
        public void HomeSearchPagesThroughResultsAndOpensDetails()
        {
            // The search results grow by pages of ten. The first page has 10 rows, and the first
            // scroll adds the last 3, making 13 in all. The second scroll finds none and alerts.
            // Row 11 is then within reach, and clearing the box brings back the 19 tiles.
            var output = Run(server.Url, Build.NewFolder(),
                "type mySearchBox صيدلية\nscroll SearchListView\nscroll SearchListView\npick SearchListView 11\ntap btnClose\ntype mySearchBox \n");
            var first = After(output, "type mySearchBox صيدلية");
            Assert.Equal(10, RowCount(first));
            Assert.DoesNotContain("مختبر", first);
            Assert.Equal(13, RowCount(After(output, "scroll SearchListView")));
            Assert.Contains("[alert] تنبيه: لا توجد بيانات اخرى", output);
            var details = After(output, "pick SearchListView 11");
            Assert.Contains("[popup] PopupDetails: صيدلية دجلة", details);
            Assert.Contains("label: مفتوحة 24 ساعة", details);
            Assert.Equal(19, RowCount(After(output, "type mySearchBox")));
        }

        [Fact]
        public void CategoryPageLoadsSevenThenThreeMoreAndFollowsTheGovernoratePicker()
        {
            var output = Run(server.Url, Build.NewFolder(),
                "pick ItemsListView 2\nscroll myListView\nscroll myListView\nscroll myListView\nfocus txtGov\n");
            var page = After(output, "pick ItemsListView 2");
            Assert.Contains("[page] CatogaryPage: أطباء-مهن طبية", page);
            Assert.Contains("entry txtGov: \"بغداد\"", page);
            // The category opens for Baghdad with 7 rows. The scrolls take it to 12 rows and then
            // to the no-more-data alert.
            Assert.Equal(7, RowCount(page));
            Assert.Equal(12, RowCount(After(output, "scroll myListView")));
            Assert.Contains("[alert] تنبيه: لا تتوفر بيانات اخرى في قاعده البيانات", After(output, "scroll myListView"));
            // The Basra row is looked up by name in the governorate picker, so the test does not
            // depend on the picker's order. Choosing it reloads the list with Basra's 2 places.
            var basra = Row(After(output, "focus txtGov"), "البصرة");
            output = Run(server.Url, Build.NewFolder(),
                $"pick ItemsListView 2\nfocus txtGov\npick ListViewMenu {basra}\ntap btnSelect\npick myListView 1\n");
            var reloaded = After(output, "tap btnSelect");
            Assert.Equal(2, RowCount(reloaded));
            Assert.Contains("عيادة د. فراس للأسنان | البصرة", reloaded);
            Assert.Contains("label: الجمعيات - مقابل المستشفى", After(output, "pick myListView 1"));
        }

        [Fact]
        public void DetailsPopupOpensTheMapOrAlertsWithoutCoordinates()
        {
            var output = Run(server.Url, Build.NewFolder(),
                "pick ItemsListView 0\npick myListView 0\ntap btnMap\ntap btnClose\npick myListView 5\ntap الموقع على الخارطه\n");
            var details = After(output, "pick myListView 0");
            Assert.Contains("label: سوق الشورجة", details);
            Assert.Contains("label: سوق شعبي في بغداد", details);
            // The map link is built from the place's latitude and longitude. They are used both as
            // the search and as the map centre, at zoom 12.
            Assert.Contains("[open] https://www.google.com/maps/search/33.3400,44.3900/@33.3400,44.3900,12z", After(output, "tap btnMap"));
            Assert.Contains("[page] CatogaryPage", After(output, "tap btnClose"));
            // Row 5 has no coordinates, so tapping the map button by its text gives an alert
            // instead of opening a link.
            Assert.Contains("[alert] تنبيه: لا تتوفر بيانات لهذا الموقع", After(output, "tap الموقع على الخارطه"));
        }

        [Fact]
        public void AboutPageShowsTheAboutText()
        {
            var output = Run(server.Url, Build.NewFolder(), "pick ListViewMenu 3\n");
            var about = After(output, "pick ListViewMenu 3");
            Assert.Contains("[page] AboutPage: من نحن", about);
            Assert.Contains("جائت فكره البرنامج", about);
        }
    }
}
