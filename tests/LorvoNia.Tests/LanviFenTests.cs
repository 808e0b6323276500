/*
 * Calls the app's LanviFen client in this process against the fixture's server. It checks the
 * parsed results and the server's rules on accounts, comments and new places. All classes in the
 * "in process" collection share one app and one server. So these tests run one at a time, and
 * their changes stay for later tests.
 */
using System.Threading.Tasks;
using LorvoNia.DBConn;
using LorvoNia.Helpers;
using Xunit;

namespace LorvoNia.Tests
{
    // Job 17 and the server's rules that the account and place jobs rest on, through DBConn/LanviFen.
    [Collection("in process")]
    public class LanviFenTests
    {
        readonly InProcessFixture app;
        public LanviFenTests(InProcessFixture app) { this.app = app; }

        [Fact]
        public async Task CallsNoScreenUsesReturnTheServersData()
        {
            var tiles = await LanviFen.homePageData();
            Assert.Equal(19, tiles.Count);
            Assert.Contains(tiles, t => t.id == 9 && t.subject == "أطباء-مهن طبية" && t.Iconns == "Doctors.png");

            Assert.Equal(147, await LanviFen.GetCatogaryMAx("9"));

            // The first page (location 0) begins with the header row. It holds the largest id,
            // 115, in id; the count, 15, as text in subject; and "Header" as Gov. Then come ten
            // places in id order from 101, making 11 rows.
            var first = await LanviFen.DetailsPage("9", 0);
            Assert.Equal("Header", first[0].Gov);
            Assert.Equal(115, first[0].id);
            Assert.Equal("15", first[0].subject);
            Assert.Equal(11, first.Count);
            Assert.Equal(101, first[1].id);

            // A later page has no header row. After id 110 it gives only the places above it, 111
            // to 115.
            var after = await LanviFen.UpdateDetailsPage("9", 110);
            Assert.Equal(new[] { 111, 112, 113, 114, 115 }, after.ConvertAll(p => p.id));

            // ActiveOrNot stays at 1 on the shared Settings for the rest of the process. The pair
            // is the largest id and the count among the matching places in Basra.
            Settings.ActiveOrNot = 1;
            var maxCount = await LanviFen.GetMaxIDCount("9", "البصرة");
            Assert.Equal(new[] { 114, 2 }, maxCount.GetRange(0, 2));
        }

        [Fact]
        public async Task LoginNeedsTheRightPhoneAndPassword()
        {
            var user = await LanviFen.VerifiyLogin("07801234567", "admin1");
            Assert.Equal("سارة حسن", user.UserName);
            Assert.Equal("admin", user.UserType);
            Assert.Equal("بغداد", user.Governarete);
            Assert.Null(await LanviFen.VerifiyLogin("07801234567", "wrong"));
        }

        [Fact]
        public async Task APhoneRegistersOnceAndLogsIn()
        {
            Assert.Equal("Added Successfully", await LanviFen.NewUser("07911112222", "pw1", "زيد", "بابل"));
            Assert.Equal("UsedBefore", await LanviFen.NewUser("07911112222", "pw2", "زيد", "بابل"));
            Assert.Equal("user", (await LanviFen.VerifiyLogin("07911112222", "pw1")).UserType);
        }

        [Fact]
        public async Task ChangePasswordNeedsTheOldOne()
        {
            Assert.Equal("Not Authorized", await LanviFen.ChangePassword("07501234567", "wrong", "new1"));
            Assert.Equal("Done", await LanviFen.ChangePassword("07501234567", "basra1", "new1"));
            Assert.NotNull(await LanviFen.VerifiyLogin("07501234567", "new1"));
            Assert.Null(await LanviFen.VerifiyLogin("07501234567", "basra1"));
        }

        [Fact]
        public async Task TheSameCommentIsTakenOnce()
        {
            Assert.Equal("Added Successfully", await LanviFen.AddComment("07701234567", "أحمد علي", "بغداد", "تعليق جديد"));
            Assert.Equal("CommentAddedBefore", await LanviFen.AddComment("07701234567", "أحمد علي", "بغداد", "تعليق جديد"));
            Assert.Equal("Not Valid", await LanviFen.AddComment("07701234567", " ", "بغداد", "تعليق آخر"));
        }

        [Fact]
        public async Task ANewPlaceIsTakenOnceAndOnlyFromAUser()
        {
            var place = new CatogryAPI
            {
                CatogryId = 3, subject = "مطعم الاختبار", Governarate = "بغداد", Latitude = "33.3", Longitude = "44.4",
                Details = "تفاصيل", PhoneNo = "07701234567"
            };
            Assert.Equal("Added Successfully", await LanviFen.NewCatogaryShort(place));
            Assert.Equal("Added Before", await LanviFen.NewCatogaryShort(place));
            place.subject = "مطعم آخر";
            // The phone check comes before the duplicate check, so with an unknown phone even a
            // new subject is refused.
            place.PhoneNo = "07000000000";
            Assert.Equal("Not Authorized to Use this Service", await LanviFen.NewCatogaryShort(place));
            // all=yes drops the category filter, and step=50 widens the page. So the new place,
            // still at active_or_not 0 and given the next free id, shows among the places with
            // that state.
            Assert.Contains("مطعم الاختبار", app.Server.Get("/api/XAuditPage?id=3&Location=0&step=50&Gov=%D8%A8%D8%BA%D8%AF%D8%A7%D8%AF&all=yes"));
        }
    }
}
