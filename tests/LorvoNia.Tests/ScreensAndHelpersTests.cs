/*
 * Exercises pages and helpers directly inside the test process, sharing the in-process fixture
 * whose Output collects what the app logs. Pages are built by hand and driven through
 * SendAppearing and SendDisappearing, and the tests wait for slow loads by polling with short
 * delays. Global values the helpers read, an environment variable and Settings.PortalUrl, are
 * changed only inside try blocks and restored in finally, so later tests see the originals.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.ViewModels;
using LorvoNia.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace LorvoNia.Tests
{
    // Jobs 15, 16, 19 and 20: screens no page opens and helpers no screen shows, in the app's own process.
    [Collection("in process")]
    public class ScreensAndHelpersTests
    {
        readonly InProcessFixture app;
        public ScreensAndHelpersTests(InProcessFixture app) { this.app = app; }

        [Fact]
        public async Task CatogaryDetailsShowsThePlacesMapAndItsDetails()
        {
            var page = new CatogaryDetails("101", "عيادة د. سامر للأسنان", "#FFFFFF", "#000000");
            var map = page.FindByName<WebView>("mapview");
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            // Polls every 100 ms for up to 15 s until the page sets the map source.
            for (var i = 0; i < 150 && map.Source == null; i++)
                await Task.Delay(100);
            var url = "https://www.google.com/maps/search/33.3000,44.4000/@33.3000,44.4000,12z";
            Assert.Equal(url, ((UrlWebViewSource)map.Source).Url);
            Assert.Contains("[open] " + url, app.Output.ToString());

            ((IMenuItemController)page.ToolbarItems[0]).Activate();
            var popup = Assert.IsType<MessagePopUp>(PopupNavigation.Instance.PopupStack.Last());
            Assert.Equal("الكرادة - شارع 50 - الدوام من 4 الى 9 مساء", popup.FindByName<Label>("lblMSG").Text);
            // Removes every popup so that the later empty-stack check concerns only the second
            // page.
            foreach (var shown in PopupNavigation.Instance.PopupStack)
                await PopupNavigation.Instance.RemovePageAsync(shown);

            page = new CatogaryDetails("122", "سوق بلا احداثيات", "#FFFFFF", "#000000");
            // Waits up to 10 s for the view model to load before the page appears, so appearing
            // sees a record that has no coordinates.
            for (var i = 0; i < 100 && ((DetailsViewModel)page.BindingContext).catogryPageModel == null; i++)
                await Task.Delay(100);
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            var noData = "[alert] تنبيه: لا تتوفر بيانات لهذا الموقع";
            for (var i = 0; i < 150 && !app.Output.ToString().Contains(noData); i++)
                await Task.Delay(100);
            Assert.Contains(noData, app.Output.ToString());
            // The missing-data case reports through an alert and must not push a PopupMessage.
            Assert.DoesNotContain(PopupNavigation.Instance.PopupStack, shown => shown is PopupMessage);
            page.SendDisappearing();
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void AuditMapIsAnEmptyMapView()
        {
            Assert.Null(new AuditMap().FindByName<WebView>("mapview").Source);
        }

        [Fact]
        public async Task CurrentLocationIsTheGpsPosition()
        {
            // Sets the position through this variable and clears it in finally, so other tests get
            // no fixed position.
            Environment.SetEnvironmentVariable("GEOLOCATOR_POSITION", "36.1911,44.0092");
            try
            {
                var position = await GetPosition.CurrentLocation();
                Assert.Equal(36.1911, position.Latitude);
                Assert.Equal(44.0092, position.Longitude);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GEOLOCATOR_POSITION", null);
            }
        }

        [Fact]
        public void CheckInternetConnectionReachesThePortal()
        {
            Assert.True(CheckInternet.CheckInternetConnection());
            var portal = Settings.PortalUrl;
            // Nothing is expected to answer on port 9 of the loopback address, so the check must
            // report no connection.
            Settings.PortalUrl = "http://127.0.0.1:9";
            try
            {
                Assert.False(CheckInternet.CheckInternetConnection());
            }
            finally
            {
                Settings.PortalUrl = portal;
            }
        }

        [Fact]
        public void AboutOpensItsAddressAndItemDetailTakesTheItemsTitle()
        {
            new AboutViewModel().OpenWebCommand.Execute(null);
            Assert.Contains("[open] https://xamarin.com/platform", app.Output.ToString());
            Assert.Equal("مطعم", new ItemDetailViewModel(new Item { Text = "مطعم" }).Title);
        }
    }
}
