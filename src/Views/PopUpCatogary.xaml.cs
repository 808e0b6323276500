/*
 * Shows the app's home-page items in a popup list; choosing one enables the select button, which
 * sends the chosen item's subject through MessagingCenter under a message name set by the page
 * name given to the constructor, then closes the popup. The close button dismisses it without
 * sending anything.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpCatogary 
    {
        private string _pageName;
        private System.Collections.ObjectModel.ObservableCollection<Helpers.HomePageColors> _cat;
        bool _IsSelect;
        string _subject;




        public PopUpCatogary(string PageName)
        {
            InitializeComponent();

            _pageName = PageName;

            // _cat has no value yet at this point, so this branch always runs and the list is
            // bound to App.HomePageItems itself.
            if (_cat == null|| _cat.Count() ==0)
            {
                _cat = App.HomePageItems;
            }
          

            ListViewMenu.ItemsSource = _cat;
            // The handler is attached only after this preselection, so it does not enable the
            // button; App.HomePageItems must not be empty here.
            ListViewMenu.SelectedItem = App.HomePageItems[0] ;
            ListViewMenu.ItemSelected += ListViewMenu_ItemSelected;

            btnSelect.BackgroundColor = Color.White;
            btnSelect.Text = "إختيار الصفحة او الصنف";
            btnSelect.IsEnabled = false;

        }

    

        private  void ListViewMenu_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Helpers.HomePageColors item = e.SelectedItem as Helpers.HomePageColors;
            // Assumes every list item is a HomePageColors.
            _subject = item.subject;
          
  
            btnSelect.BackgroundColor = Color.Black;
            btnSelect.TextColor = Color.White;
            btnSelect.Text = "إختيار الصفحة او الصنف";
            btnSelect.IsEnabled = true;
            _IsSelect = true;

        }

        private async void BtnSelect_Clicked(object sender, EventArgs e)
        {
            if (_IsSelect)
            {
                // "NewAdd" sends "Cat New Item" and "Audit" sends "Audit Cat"; any other page name
                // sends nothing and leaves the popup open.
                switch (_pageName)
                {   case "NewAdd":

                        MessagingCenter.Send<App, string>((App)Application.Current, "Cat New Item", _subject);
                        await Rg.Plugins.Popup.Services.PopupNavigation.RemovePageAsync(this);

                        break;
                    case "Audit":

                        MessagingCenter.Send<App, string>((App)Application.Current, "Audit Cat", _subject);
                        await Rg.Plugins.Popup.Services.PopupNavigation.RemovePageAsync(this);

                        break;

                    default:
                        break;
                }
               

            }

        }

        private  async  void Btnclose_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.RemovePageAsync(this);
        }

       
    }
}
