/*
 * Sets up the Xamarin.Forms application, holds app-wide user, GPS and list state in static members
 * that any page can read, and keeps a device location feed running while the app is in the
 * foreground. On start and on resume it checks connectivity and starts location updates. It then
 * either broadcasts a "SavedLogin" message when stored credentials exist or sets the user type to
 * Guest. Going to sleep stops the updates and detaches the event handlers, so the next start
 * attaches them fresh. Without a connection, only an alert is shown and location updates are not
 * started.
 */
using LorvoNia.Views;
using System;
using Xamarin.Forms;
using LorvoNia.Helpers;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
namespace LorvoNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// These static defaults stay in force until other code overwrites them, and every page
        /// shares them for the life of the process.
        /// </summary>
        public static string UserName = "GUEST";
        public static string UserID = "GUEST";
        public static string UserPassword = "";
        public static string _profile = "GUEST";
        public static int AuditMainDeletedId = 0;
        
        public static string GPSError { get { return _gpsError; } set { _gpsError = value; } }
        private static double _lat = 0;
        private static double _lon = 0;
        private static string _gpsError = "";
        private static bool IsListening = false;
        /// <summary>
        /// Latitude and Longitude read and write the same backing fields that the GPS handlers
        /// update, so a page sees the latest fix without subscribing to events.
        /// </summary>
        public static double Latitude { get { return _lat; } set { _lat = value; } }
        public static double Longitude { get { return _lon; } set { _lon = value; } }
        /// <summary>
        /// As ObservableCollection instances, these raise change notifications on additions and
        /// removals, so bound list views refresh by themselves.
        /// </summary>
        public static ObservableCollection<string> GlobalCatogaries = new ObservableCollection<string>();

        public static ObservableCollection<HomePageColors> HomePageItems = new ObservableCollection<HomePageColors>();
        public App()
        {
            InitializeComponent();
           
            // Setting MainPage here, before OnStart runs, gives the alerts in OnStart and OnResume
            // a page to appear on.
            MainPage = new MainPage();
        }

        protected override async void OnStart()
        {
            if (CheckInternet.Connected())
            {
              await StartListening();

                // The message is sent when either a phone number is stored or the password is not
                // empty, and the early return skips setting the user type to Guest.
                if (Settings.PhoneNo != null || Settings.Passw0rd != string.Empty)
                {
                    MessagingCenter.Send((App)Application.Current, "SavedLogin");
                    return;
                }
                else
                {
                    Settings.UserType = "Guest";
                }
            }
            else
            {
                await MainPage.DisplayAlert("تنبيه", "هذا البرنامج لا يعمل بدون وجود انترنت.... الرجاء التأكد من وجود انترنت ثم المحاوله لاحقا", "إغلاق");
            }
        }

        protected override async void OnSleep()
        {
          await StopListening();
        }

        protected override async void OnResume()
        {
            if(CheckInternet.Connected())
            {
                await StartListening();

                if (Settings.PhoneNo != null || Settings.Passw0rd != string.Empty)
                {
                    MessagingCenter.Send((App)Application.Current, "SavedLogin");
                    return;
                }
                else
                {
                    Settings.UserType = "Guest";
                }
            }
            else
            {
               await MainPage.DisplayAlert("تنبيه", "هذا البرنامج لا يعمل بدون وجود انترنت.... الرجاء التأكد من وجود انترنت ثم المحاوله لاحقا", "إغلاق");
            }
            
            
            
        }
        async System.Threading.Tasks.Task StartListening()
        {
            // Returning when the plugin already listens keeps the handlers from being attached a
            // second time on a later resume.
            if (Plugin.Geolocator.CrossGeolocator.Current.IsListening)
                return;

            try
            {
            // Updates arrive at most every 10 seconds and only after at least 100 metres of
            // movement, with heading included.
            await Plugin.Geolocator.CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(10), 100, true);
            // The handlers are attached before the first fix, so a fix that fails still leaves the
            // later PositionChanged events to fill the position.
            Plugin.Geolocator.CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
            Plugin.Geolocator.CrossGeolocator.Current.PositionError += Current_PositionError;

            var p = await Plugin.Geolocator.CrossGeolocator.Current.GetPositionAsync();

                

                _lat = p.Latitude;
                _lon = p.Longitude;       
            }
            catch (Exception)
            {
                // GPS off or not allowed: the position stays 0,0, which the pages take as no fix,
                // and the next resume tries again.
            }
        }

        private void Current_PositionError(object sender, Plugin.Geolocator.Abstractions.PositionErrorEventArgs e)
        {
           IsListening = false;
            // The error value is stored as text, and pages read it through GPSError.
            _gpsError = e.Error.ToString();
        }

        private void Current_PositionChanged(object sender, Plugin.Geolocator.Abstractions.PositionEventArgs e)
        {
            IsListening = true;
            var p = e.Position;
            _lat = p.Latitude;
            _lon = p.Longitude;
          
        }

        async System.Threading.Tasks.Task StopListening()
        {
            if (!Plugin.Geolocator.CrossGeolocator.Current.IsListening)
                return;

            await Plugin.Geolocator.CrossGeolocator.Current.StopListeningAsync();
            Plugin.Geolocator.CrossGeolocator.Current.PositionChanged -= Current_PositionChanged;
            Plugin.Geolocator.CrossGeolocator.Current.PositionError -= Current_PositionError;
        }

    }
}
