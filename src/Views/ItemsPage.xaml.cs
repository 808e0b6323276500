/*
 * Shows a list of items and a search list, switching between them as the search box text changes.
 * Typing three or more characters while connected runs a search, and fewer characters bring back
 * the item list and reload it. Scrolling down through search results counts rows that leave the
 * screen, and once enough have gone it asks for the next batch, continuing after the last result's
 * id. Picking an item opens a category page, and picking a search result opens a details popup.
 * Both handlers share the single view model, which is also the binding context.
 */
using System;
using System.Linq;
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorvoNia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsPage : ContentPage
    {
        private ItemsViewModel viewModel;
        /// <summary>
        /// Number of rows scrolled off downward before the next batch is requested; set to 5 in the
        /// constructor.
        /// </summary>
        private readonly int _step;
        private int _currnet;
        public ItemsPage()
        {
            _step = 5;
            InitializeComponent();
            BindingContext = viewModel = new ItemsViewModel();
            //کشف حرکت اسکرول  

            SearchListView.ItemDisappearing += SearchListView_ItemDisappearing;
        }

        async void SearchListView_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            // Set on every disappearing row, while a text change sets it back to false.
            viewModel.IsScrolling = true;

            // کشف حرکت اسکرول 

            if (SearchListView.LastScrollDirection == "Going down!")
            {
                _currnet++;
                // With a step of 5 the counter runs 1 to 6, so the sixth row to vanish while going
                // down triggers the load.
                if (_currnet > _step)
                {
                    //تنزيل البيانات عند الوصول الاخر ليستة العرض 

                    if (!viewModel.IsComplete)

                    {
                        var item = viewModel.SearchResult.Last();
                        // The id of the last shown result becomes the point the next search
                        // continues from.
                        viewModel.LastID = item.id;
                        viewModel.SearchCommand.Execute(null);

                    }
                    else
                    {
                        await DisplayAlert("تنبيه", "لا توجد بيانات اخرى ", "إغلاق");

                    }


                    // The counter resets after both loading and the alert, so the alert comes back
                    // every sixth row as well.
                    _currnet = 0;

                }


            }



        }


        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)

        {


            var clickItem = args.SelectedItem as HomePageColors;
            // The cast yields null when the selection is cleared below, so clearing does not
            // navigate again.
            if (clickItem == null)
                return;

            //this will push the CatogaryPage onto the navigation stack
            var id = clickItem.id.ToString();
            var subject = clickItem.subject;
            await Navigation.PushAsync(new CatogaryPage(id, subject, clickItem.myColor, clickItem.ForgroundColor));


            //this will clear the selected item so that tapping the same item again will work
            ItemsListView.SelectedItem = null;

        }


        protected override async void OnAppearing()
        {

            // Loading runs only while the list is empty, so returning to this page keeps the items
            // it already has.
            if (viewModel.Items.Count == 0)
            {

                await PopupNavigation.Instance.PushAsync(new PopupMessage(), true);
                viewModel.LoadItemsCommand.Execute(null);
            }

            // Sent on every appearance, not only after the popup was pushed.
            MessagingCenter.Send((App)Application.Current, "Hide Message");
        }


        async void SearchListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var clickItem = e.SelectedItem as CatogariesMobile;
            if (clickItem == null)
                return;

            //this will show the details popup
            var id = clickItem.id.ToString();
            var subject = clickItem.subject;
            // Details always use a white background and black text, unlike the category page,
            // which takes the item's own colors.
            await PopupNavigation.Instance.PushAsync(new PopupDetails(id, subject, "#FFFFFF", "#000000"), true);
            //this will clear the selected item so that picking the same result again will work
            SearchListView.SelectedItem = null;


        }
        private async void MySearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //تفعيل البحث فقط عند توفر اتصال
            if (CheckInternet.Connected())
            {//تفريغ البحث بعد حذف الحروف
                if (mySearchBox.Text == string.Empty)
                {
                    viewModel.SearchResult.Clear();
                    // Resetting the id means the next search starts from the first result again.
                    viewModel.LastID = 0;
                }
                if (!IsBusy)
                {

                    viewModel.IsScrolling = false;
                    //البحث فقط عند كتابة ثلاثة حروف أو أكثر
                    if (mySearchBox.Text.Count() > 2)
                    {
                        // تغيير مكونات العرض

                        ItemsListView.IsVisible = false;
                        SearchListView.IsVisible = true;

                        // The search text is set before the command runs, because the command
                        // reads it from the view model.
                        viewModel.SearchText = mySearchBox.Text;

                        viewModel.SearchCommand.Execute(null);

                    }

                    else
                    {

                        // Clearing the id here means a later search does not continue from old
                        // paging.
                        viewModel.LastID = 0;
                        // تغيير مكونات العرض
                        ItemsListView.IsVisible = true;
                        SearchListView.IsVisible = false;
                        //اعادة تحميل البيانات 
                        viewModel.LoadItemsCommand.Execute(null);

                    }


                }
            }

            else
            {
                // Without a connection the views are left as they are.
                await DisplayAlert("", "لا يوجد أتصال ", "إغلاق");

            }



        }





    }
}
