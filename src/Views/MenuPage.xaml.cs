/*
 * Builds the side menu whose entries depend on the signed-in user's type, and hands each menu
 * selection to the root MainPage for navigation. At construction the type comes from Settings when
 * a phone number is stored, otherwise it is "Guest". Three MessagingCenter subscriptions on the
 * App then rebuild the menu after a login, a saved login or a logout. ConfigureMenu is the one
 * place that picks the item list, writes Settings.ActiveOrNot and rebinds the ListView.
 * OnMenuItemSelected forwards the chosen item's numeric id to MainPage.NavigateFromMenu.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorvoNia.Models;
using LorvoNia.Helpers;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        List<HomeMenuItem> menuItems;
        string userType;
        /// <summary>
        /// Resolved on each access, so it is null whenever the application's MainPage is not a
        /// MainPage.
        /// </summary>
        MainPage RootPage => Application.Current.MainPage as MainPage;
        public MenuPage()
        {
            InitializeComponent();
            // A stored phone number is the test for a signed-in user; null and empty both take the
            // guest branch, even if a user name or type is stored.
            if (Settings.PhoneNo != null && Settings.PhoneNo != string.Empty)
            {
                lblUserID.Text = Settings.UserName;
                userType = Settings.UserType;
            }
            else
            {
                userType = "Guest";
            }
            ConfigureMenu(userType);

            // subscirbe to get user values after register
            MessagingCenter.Subscribe<App, Login_Android>(Application.Current, "LoginSucceeded", (sender, arg) =>
            {
                // The login message carries the user values in its argument, while the saved-login
                // handler below reads them from Settings.
                lblUserID.Text = arg.UserName;
                userType = arg.UserType;
                ConfigureMenu(userType);
            });

            // subscirbe to get values from the saved login 
            MessagingCenter.Subscribe<App>(Application.Current, "SavedLogin", (sender) =>
            {
                lblUserID.Text = Settings.UserName;
                userType = Settings.UserType;
                ConfigureMenu(userType);
            });
            // subscribe to reset values after logout
            MessagingCenter.Subscribe<App>(Application.Current, "LogOutPage", (sender) =>
            {
                // Clearing the label and switching to Guest gives the same menu as a first start
                // with no stored phone number.
                lblUserID.Text = "";
                userType = "Guest";
                ConfigureMenu(userType);
            });
            if (userType == "Guest")
            {
                ConfigureMenu(userType);
            }
        }

        /// <summary>
        /// Does nothing, so showing the page again does not rebuild the menu; changes come only
        /// from the constructor and the three messages.
        /// </summary>
        protected override void OnAppearing()
        {
        }
        /// <summary>
        /// Matching is exact and case-sensitive: only "user", "admin", "SuperAdmin" and "SQOFFER"
        /// get signed-in menus, and any other string, null included, gets the guest menu. For
        /// example, "Admin" with a capital A falls to default and shows Login and Register.
        /// </summary>
        private void ConfigureMenu(string userType)
        {
            switch (userType)
            {
                case "user":
                    menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.HomePage, Title="الصفحة الرئيسية" },
                new HomeMenuItem {Id = MenuItemType.RegisterLocation, Title="تسجيل موقع جديد"},
                new HomeMenuItem {Id = MenuItemType.ContactUS, Title="الإتصال بنا" },
                new HomeMenuItem {Id = MenuItemType.changePassword, Title="تغيير كلمة السر" },
                new HomeMenuItem {Id = MenuItemType.logout, Title="تسجيل خروج" }
            };
                    // ActiveOrNot is 1 for plain users and guests and 0 for the three roles whose
                    // menus add the AuditMain entry.
                    Settings.ActiveOrNot = 1;
                    break;
                case "admin":
                    menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.HomePage, Title="الصفحة الرئيسية" },
                new HomeMenuItem {Id = MenuItemType.RegisterLocation, Title="تسجيل موقع جديد" },
                new HomeMenuItem {Id = MenuItemType.ContactUS, Title="الإتصال بنا" },
                new HomeMenuItem {Id = MenuItemType.changePassword, Title="تغيير كلمة السر" },
                new HomeMenuItem {Id = MenuItemType.AuditMain, Title="تدقيق المواقع الجديدة" },
                new HomeMenuItem {Id = MenuItemType.logout, Title="تسجيل خروج" }
            };
                    Settings.ActiveOrNot = 0;
                    break;

                case "SuperAdmin":
                    menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.HomePage, Title="الصفحة الرئيسية" },
                new HomeMenuItem {Id = MenuItemType.RegisterLocation, Title="تسجيل موقع جديد" },
                new HomeMenuItem {Id = MenuItemType.ContactUS, Title="الإتصال بنا" },
                new HomeMenuItem {Id = MenuItemType.changePassword, Title="تغيير كلمة السر" },
                new HomeMenuItem {Id = MenuItemType.AuditMain, Title="تدقيق المواقع الجديدة" },
                new HomeMenuItem {Id = MenuItemType.logout, Title="تسجيل خروج" }
            };
                    Settings.ActiveOrNot = 0;
                    break;

                case "SQOFFER":
                    menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.HomePage, Title="الصفحة الرئيسية" },
                new HomeMenuItem {Id = MenuItemType.RegisterLocation, Title="تسجيل موقع جديد" },
                new HomeMenuItem {Id = MenuItemType.ContactUS, Title="الإتصال بنا" },
                new HomeMenuItem {Id = MenuItemType.changePassword, Title="تغيير كلمة السر" },
                new HomeMenuItem {Id = MenuItemType.AuditMain, Title="تدقيق المواقع الجديدة" },
                new HomeMenuItem {Id = MenuItemType.logout, Title="تسجيل خروج" }
            };
                    Settings.ActiveOrNot = 0;
                    break;


                default:
                    menuItems = new List<HomeMenuItem>
            {
                new HomeMenuItem {Id = MenuItemType.HomePage, Title="الصفحة الرئيسية" },
                new HomeMenuItem {Id = MenuItemType.Login, Title="تسجيل دخول" },
                new HomeMenuItem {Id = MenuItemType.Register, Title="الإِشتراك معنا" },
                new HomeMenuItem {Id = MenuItemType.AboutUs, Title="من نحن" },
                new HomeMenuItem {Id = MenuItemType.ContactUS, Title="الإتصال بنا" }

            };
                    Settings.ActiveOrNot = 1;
                    break;
            }


            ListViewMenu.ItemsSource = menuItems;
            // Every list starts with HomePage, so index 0 always exists. On the first call no
            // handler is attached yet, so this preselection does not navigate. On later calls the
            // previous handler is still attached, so selecting the new list's first item can raise
            // ItemSelected and open the home page.
            ListViewMenu.SelectedItem = menuItems[0];
            // Removing before adding keeps exactly one subscription however often the menu is
            // rebuilt, so one selection never navigates twice.
            ListViewMenu.ItemSelected -= OnMenuItemSelected;
            ListViewMenu.ItemSelected += OnMenuItemSelected;
        }

        private async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // SelectedItem can be null, for example when the selection is cleared, and RootPage is
            // null while App is still making MainPage; there is nothing to open then.
            if (e.SelectedItem == null || RootPage == null)
                return;
            // NavigateFromMenu takes the enum's numeric value; for example, choosing the logout
            // entry passes (int)MenuItemType.logout.
            var id = (int)((HomeMenuItem)e.SelectedItem).Id;
            await RootPage.NavigateFromMenu(id);
        }
    }
}
