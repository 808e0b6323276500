/*
 * Backs the home page. LoadItemsCommand refills Items, and App.HomePageItems with it, from a new
 * HomePageItems. SearchCommand fetches one page of matching places from the XSearch endpoint and
 * merges that page into SearchResult. LastID is only read here, never set, so whatever pages the
 * list must advance it. IsBusy stays true while a request runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using LorvoNia.Helpers;
using LorvoNia.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace LorvoNia.ViewModels
{
    /// <summary>
    /// The home tiles and the search over every category; a search with LastID 0 starts a new
    /// result list, a later one adds the places after LastID.
    /// </summary>
    public class ItemsViewModel : BaseViewModel
    {
        private HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private string _searchText;

        public ObservableCollection<HomePageColors> Items { get; set; }
        public ObservableCollection<CatogariesMobile> SearchResult { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command SearchCommand { get; set; }

        public int LastID { get; set; }
        // Set when a search page comes back empty: there is nothing after LastID.
        public bool IsComplete { get; set; }
        public bool IsScrolling { get; set; }

        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        public ItemsViewModel()
        {
            Title = "الرئيسية";
            Items = new ObservableCollection<HomePageColors>();
            SearchResult = new ObservableCollection<CatogariesMobile>();
            LoadItemsCommand = new Command(ExecuteLoadItemsCommand);
            SearchCommand = new Command(async () => await ExecuteSearchCommand());
        }

        void ExecuteLoadItemsCommand()
        {
            // Both lists are cleared first, so loading again replaces the tiles and does not
            // duplicate them.
            Items.Clear();
            App.HomePageItems.Clear();
            foreach (var item in new HomePageItems().HomePageColors)
            {
                Items.Add(item);
                App.HomePageItems.Add(item);
            }
        }

        async Task ExecuteSearchCommand()
        {
            // A null SearchText becomes an empty search term, and escaping keeps spaces and
            // non-ASCII text valid in the query. LastID and Settings.ActiveOrNot are sent as plain
            // query values.
            string mURL = $"{Settings.ApiUrl}/api/XSearch?key=YOUR_API_KEY&search={Uri.EscapeDataString(SearchText ?? string.Empty)}&LastID={LastID}&activeOrNot={Settings.ActiveOrNot}";
            try
            {
                IsBusy = true;
                var content = await client.GetStringAsync(mURL);
                // A JSON body of null deserialises to null. It is replaced with an empty list, so
                // it counts as an empty page.
                var _tmList = JsonConvert.DeserializeObject<List<CatogariesMobile>>(content) ?? new List<CatogariesMobile>();
                // Only a first-page search (LastID 0) replaces the old results. With LastID 57,
                // say, the new rows are appended after the ones already shown.
                if (LastID == 0)
                {
                    SearchResult.Clear();
                }
                foreach (var _tmm in _tmList)
                {
                    SearchResult.Add(_tmm);
                }
                // Only an empty page marks the results complete. A short but non-empty page leaves
                // IsComplete false, so one more request is needed to find the end.
                IsComplete = _tmList.Count == 0;
            }
            catch (Exception)
            {
            }
            // Any failure, such as the 30-second client timeout or malformed JSON, is swallowed.
            // The results and IsComplete stay as they were, and IsBusy is still cleared here.
            IsBusy = false;
        }
    }
}
