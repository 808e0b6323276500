/*
 * A Xamarin.Forms page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;
using System.Security.Cryptography;


using System.Resources;


namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditMap : ContentPage
    {
        public AuditMap()
        {

            // Loads the XAML layout; named controls from the markup stay null until this runs.
            InitializeComponent();

            
        }

    }
}
