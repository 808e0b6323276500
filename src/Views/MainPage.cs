/*
 * Root page of the app. The master shows MenuPage, and NavigateFromMenu sets the detail to the
 * NavigationPage for a menu id. Each page is created on its first visit and cached in MenuPages.
 * Returning to an entry therefore shows its page with its navigation stack as it was left.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorvoNia.Helpers;
using LorvoNia.Models;
using Xamarin.Forms;

namespace LorvoNia.Views
{
    /// <summary>
    /// The menu beside one NavigationPage per menu entry; the home entry's is made first.
    /// </summary>
    public class MainPage : MasterDetailPage
    {
        /// <summary>
        /// Keyed by the int value of MenuItemType. Each entry holds one NavigationPage, kept for
        /// the life of this MainPage.
        /// </summary>
        Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();
        public MainPage()
        {
            Master = new MenuPage();
            Detail = new NavigationPage(new ItemsPage());
            // Registering the first detail under HomePage lets a later choice of home reuse it, so
            // no second ItemsPage is built.
            MenuPages.Add((int)MenuItemType.HomePage, (NavigationPage)Detail);
        }

        public async Task NavigateFromMenu(int id)
        {
            // Logout returns before the cache and the Detail swap. The page already shown stays in
            // place, the menu is not closed, and no entry is cached for logout.
            if (id == (int)MenuItemType.logout)
            {
                // Logging out clears the saved login; MenuPage then rebuilds the guest menu.
                Settings.PhoneNo = string.Empty;
                Settings.Passw0rd = string.Empty;
                Settings.UserName = string.Empty;
                Settings.UserType = string.Empty;
                MessagingCenter.Send<App>((App)Application.Current, "LogOutPage");
                return;
            }
            if (!MenuPages.ContainsKey(id))
            {
                switch (id)
                {
                    case (int)MenuItemType.Login:
                        MenuPages.Add(id, new NavigationPage(new Login()));
                        break;
                    case (int)MenuItemType.Register:
                        MenuPages.Add(id, new NavigationPage(new RegisterPage()));
                        break;
                    case (int)MenuItemType.RegisterLocation:
                        MenuPages.Add(id, new NavigationPage(new RegisterNewLocation()));
                        break;
                    case (int)MenuItemType.AboutUs:
                        MenuPages.Add(id, new NavigationPage(new AboutPage()));
                        break;
                    case (int)MenuItemType.ContactUS:
                        MenuPages.Add(id, new NavigationPage(new ContactPage()));
                        break;
                    case (int)MenuItemType.changePassword:
                        MenuPages.Add(id, new NavigationPage(new changePassword()));
                        break;
                    case (int)MenuItemType.AuditMain:
                        MenuPages.Add(id, new NavigationPage(new AuditMain()));
                        break;
                    // An id with no case here returns before the lookup, so an unknown id changes
                    // nothing and adds nothing to MenuPages.
                    default:
                        return;
                }
            }

            var newPage = MenuPages[id];
            // Choosing the entry that is already shown leaves the menu open, because IsPresented
            // is cleared only when the detail actually changes.
            if (newPage != null && Detail != newPage)
            {
                Detail = newPage;
                IsPresented = false;
            }
        }
    }
}
