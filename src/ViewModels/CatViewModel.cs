/*
 * Pages the entries of one category id from the XDetailPagesCounts endpoint into the bound
 * Catogarrys list. Results are filtered by governorate, search text and the active flag held in
 * Settings. AmerCommand runs ExecuteAmerCommand, which builds its query from the constructor's
 * values and the current property values. On the first page it reads row 0 as header data for
 * MaxxID and TotalCatCount, then merges the other rows without duplicate ids. Each merged row
 * takes the ItemColor and ForColor values current at that run. Failures end in a warning popup,
 * and every handled outcome broadcasts "Hide Message".
 */
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorvoNia.ViewModels
{
    public class CatViewModel : BaseViewModel
    {
        private string _catogaryID;
        private int _catogaryCurrentLocation;
        private int _countCat;
        private int _step;
        private int _totalCatCount;
        private string _searchText;
        private string _governorate;
        /// <summary>
        /// This collection is created once in the constructor and afterwards only cleared or added
        /// to, so the bound view keeps the same collection.
        /// </summary>
        private ObservableCollection<CatogariesMobileColor> _catogary;
        /// <summary>
        /// This color is copied onto each row as it is merged, and it stays null unless ItemColor
        /// is set before the command runs. Rows already listed keep the color they were given.
        /// </summary>
        private string _itemColor;
        private int _activeOrNot;
        private int _maxxID;
        /// <summary>
        /// This is set true only when the constructor's location is 0, and the first non-empty
        /// reply turns it off. Later location changes do not turn it back on.
        /// </summary>
        private bool _firstTime;
        private string _forColor;

        /// <summary>
        /// This client is shared by every run, with a 30-second limit per request.
        /// </summary>
        private HttpClient client;
        public ObservableCollection<CatogariesMobileColor> Catogarrys { get { return _catogary; } }

        public string ItemColor { get { return _itemColor; }set { _itemColor = value; } }
        public string ForColor { get { return _forColor; } set { _forColor = value; } }
        /// <summary>
        /// This property is not used in the query, which takes activeOrNot from
        /// Settings.ActiveOrNot.
        /// </summary>
        public int ActiveOrNot { get { return _activeOrNot; } set { _activeOrNot = value; } }

        /// <summary>
        /// This raises a change only for a new value, and nothing is fetched until the command runs
        /// again.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                }
            }
        }

        /// <summary>
        /// Setting this raises no event. The next run uses the value both as the Gov query value
        /// and to drop rows of another governorate.
        /// </summary>
        public string Governorate
        {
            get { return _governorate; }
            set { _governorate = value; }
        }

        public string CatogaryID
        {
            get { return _catogaryID; }
            set
            {
                if (_catogaryID != value)
                {
                    _catogaryID = value;
                    OnPropertyChanged("CatogaryID");

                }
            }
        }

        public int CatogaryCurrentLocation
        {
            get { return _catogaryCurrentLocation; }
            set
            {
                if (_catogaryCurrentLocation != value)
                {
                    _catogaryCurrentLocation = value;
                    OnPropertyChanged("CatogaryCurrentLocation");

                }
            }
        }

        /// <summary>
        /// MaxxID and TotalCatCount are filled from the header row, and MaxxID is also set by a
        /// null reply. CountStep is sent as the step query value.
        /// </summary>
        public int CountCat { get { return _countCat; } set { _countCat = value; } }
        public int MaxxID { get { return _maxxID; } set { _maxxID = value; } }
        public int CountStep { get { return _step; } set { _step = value; } }
        public int TotalCatCount { get { return _totalCatCount; } set { _totalCatCount = value; } }

        public ICommand AmerCommand { get; private set; }
        public ICommand SearchCommand { get; private set; }

        public CatViewModel(string nCatogaryID, int ncatogaryCurrentLocation, int stepCount)
        {
            client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

            if(ncatogaryCurrentLocation == 0)
            {
                _firstTime = true;
            }
            else
            {
                _firstTime = false;
            }
            // This condition is always true here because the field is unset when the constructor
            // runs. The default stays until Governorate is set.
            if (_governorate == null || _governorate == string.Empty)
            {
                _governorate = "بغداد";
            }
            _catogaryID = nCatogaryID;
            _catogaryCurrentLocation = ncatogaryCurrentLocation;
            _step = stepCount;
            // The can-execute check returns true, so the command is always enabled.
            AmerCommand = new Command(ExecuteAmerCommand, CanExecuteAmerCommand);
           
            _catogary = new ObservableCollection<CatogariesMobileColor>();
        }

        protected virtual bool CanExecuteAmerCommand()
        {
            return true;
        }
        //Retreive Categories Depend On Status
        protected virtual async void ExecuteAmerCommand()
        {
            // The popup details are filled in only when one of the caught failures occurs.
            var pmd = new popupMessageDetails();


            // Values are inserted as they stand, and a null search gives an empty search= value.
            // Example: id "7", location 0, step 20 and Settings.ActiveOrNot 1 give
            // ...&id=7&Location=0&step=20&Gov=...&search=&activeOrNot=1.
            string mURL = $"{Settings.ApiUrl}/api/XDetailPagesCounts?key=YOUR_API_KEY&id={_catogaryID}&Location={_catogaryCurrentLocation}&step={_step}&Gov={_governorate}&search={_searchText}&activeOrNot={Settings.ActiveOrNot}";

            try
            {
                IsBusy = true;
                var content = await client.GetStringAsync(mURL);
                // A JSON null reply deserializes to null and is handled by the else branch.
                List<CatogariesMobile> _tmList = JsonConvert.DeserializeObject<List<CatogariesMobile>>(content);
                if (_tmList != null)
                {
                    if (_firstTime == true && _tmList.Count > 0)
                    {
                        // Only the first page reads the header row; an empty list has none, and a
                        // count that is not a number reads as 0.
                        _maxxID = _tmList[0].id;
                        int.TryParse(_tmList[0].subject, out _totalCatCount);
                        _firstTime = false;
                    }
                    // If the reply has more than one row and the first listed item is from another
                    // governorate, the list is cleared before merging. This replaces the old
                    // governorate's rows instead of mixing them in.
                    if (_tmList.Count > 1 && Catogarrys.Count > 0 && _governorate != Catogarrys[0].Gov)
                    {
                        Catogarrys.Clear();
                    }
                    // A search of one or two characters replaces the list on each run, while a
                    // longer search adds to it.
                    if (_searchText != null && _searchText != string.Empty && _searchText.Length < 3)
                    {
                        Catogarrys.Clear();
                    }
                    foreach (CatogariesMobile _tmm in _tmList)
                    {
                        // Header rows stay out of the list wherever they appear in the reply.
                        if (_tmm.Gov != "Header")
                        {
                            CatogariesMobileColor _cmc = new CatogariesMobileColor();
                            _cmc.id = _tmm.id;
                            _cmc.subject = _tmm.subject;
                            _cmc.Gov = _tmm.Gov;
                            // These are the colors current at this run, so a later ItemColor or
                            // ForColor change affects only rows added after it.
                            _cmc.mColor = _itemColor;
                            _cmc.forColor = _forColor;

                            // A row whose id is already listed is skipped, so fetching an
                            // overlapping page again adds nothing twice.
                            if (Catogarrys.Any(o => o.id == _cmc.id) == false)
                            {
                                Catogarrys.Add(_cmc);
                            }
                        }
                    }
                } else
                {
                    // A null reply clears the list and sets MaxxID to a large fixed value.
                    Catogarrys.Clear();
                    _maxxID = 999999999;
                }

                IsBusy = false;
                // This is sent to the App after a successful run, and the failure blocks below
                // send it too.
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
            catch (HttpRequestException)
            {
                // Connection failures, timeouts and cancellations all end in the same warning
                // popup. An HttpClient timeout surfaces as TaskCanceledException and is handled by
                // the last block.
                IsBusy = false;
                pmd.BGcolor = "#FFFFFF";
                pmd.BTNColor = "#000000";
                pmd.BTNText = "تحذير";
                pmd.BTNTextColor = "#FFFFFF";
                pmd.Detials = "بسبب ضعف خدمه الانترنت يتعذر الحصول على البيانات اللازمة";
                pmd.Subject = "ضعف في خدمه الانترنت";
                pmd.TXTColor = "#000000";
                await PopupNavigation.Instance.PushAsync(new MessagesPolicy(pmd), true);
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
            catch (TimeoutException)
            {
                IsBusy = false;
                pmd.BGcolor = "#FFFFFF";
                pmd.BTNColor = "#000000";
                pmd.BTNText = "تحذير";
                pmd.BTNTextColor = "#FFFFFF";
                pmd.Detials = "بسبب ضعف خدمه الانترنت يتعذر الحصول على البيانات اللازمة";
                pmd.Subject = "ضعف في خدمه الانترنت";
                pmd.TXTColor = "#000000";
                await PopupNavigation.Instance.PushAsync(new MessagesPolicy(pmd), true);
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
            catch (TaskCanceledException)
            {
                // Unlike the two blocks above, this block sends the hide broadcast before pushing
                // the popup.
                IsBusy = false;
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
                pmd.BGcolor = "#FFFFFF";
                pmd.BTNColor = "#000000";
                pmd.BTNText = "تحذير";
                pmd.BTNTextColor = "#FFFFFF";
                pmd.Detials = "بسبب ضعف خدمه الانترنت يتعذر الحصول على البيانات اللازمة";
                pmd.Subject = "ضعف في خدمه الانترنت";
                pmd.TXTColor = "#000000";
                await PopupNavigation.Instance.PushAsync(new MessagesPolicy(pmd), true);
            }
        }
    }
}
