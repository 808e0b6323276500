/*
 * Loads audit entries page by page from the XAuditPage endpoint into an observable list that a
 * view binds to. The constructor fixes the category, start location and step, and wires
 * AuditCommand to ExecuteAuditCommand. Each run builds its query from those fields plus the
 * governorate, search text and all value current at that moment. On the first page, row 0 of the
 * reply is read as a header giving MaxxID and TotalCatCount, and any row whose Gov is "Header" is
 * kept out of the list. Rows are merged without duplicate ids, and the list is cleared when the
 * governorate changes or a short search is typed. Results and failures are reported through
 * IsBusy, a "Hide Message" broadcast and a warning popup.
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
    public class AuditMainViewModel : BaseViewModel
    {
        private string _catogaryID;
        private int _catogaryCurrentLocation;
        private int _countCat;
        private int _step;
        private int _totalCatCount;
        private string _searchText;
        private string _governorate;
        /// <summary>
        /// This is the one collection exposed as Catogarrys. It is only cleared and added to after
        /// the constructor, never replaced, so bindings keep receiving its change events.
        /// </summary>
        private ObservableCollection<CatogariesMobileColor> _catogary;
        private int _activeOrNot;
        private int _maxxID;
        /// <summary>
        /// This is true only for an instance built with location 0, and the first non-empty reply
        /// turns it off. Row 0 is therefore read as a header at most once per instance.
        /// </summary>
        private bool _firstTime;
        private string _all;


        /// <summary>
        /// One client, with a 30-second timeout, is shared by every run of the command.
        /// </summary>
        private HttpClient client;
        public ObservableCollection<CatogariesMobileColor> Catogarrys { get { return _catogary; } }

        public int ActiveOrNot { get { return _activeOrNot; } set { _activeOrNot = value; } }

        /// <summary>
        /// This raises a change only when the text differs. The new text is used at the next
        /// command run, not when it is set.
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
        /// Setting this raises no change event. The value takes effect at the next run, both as the
        /// Gov query value and in the check that drops rows of another governorate.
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

        public string AllAudit
        {
            get { return _all; }
            set { _all = value; }
        }

        /// <summary>
        /// Changing the location does not turn the first-page flag back on, because that flag comes
        /// only from the constructor's argument.
        /// </summary>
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
        /// The command writes MaxxID and TotalCatCount from the header row. CountStep is the value
        /// sent as step in each request.
        /// </summary>
        public int CountCat { get { return _countCat; } set { _countCat = value; } }
        public int MaxxID { get { return _maxxID; } set { _maxxID = value; } }
        public int CountStep { get { return _step; } set { _step = value; } }
        public int TotalCatCount { get { return _totalCatCount; } set { _totalCatCount = value; } }

        public ICommand AuditCommand { get; private set; }

        public AuditMainViewModel(string nCatogaryID, int ncatogaryCurrentLocation, int stepCount)
        {
            client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

            if (ncatogaryCurrentLocation == 0)
            {
                _firstTime = true;
            }
            else
            {
                _firstTime = false;
            }
            // The field is always unset when the constructor runs, so every instance starts with
            // this default governorate until Governorate is set.
            if (_governorate == null || _governorate == string.Empty)
            {
                _governorate = "بغداد";
            }
            _catogaryID = nCatogaryID;
            _catogaryCurrentLocation = ncatogaryCurrentLocation;
            _step = stepCount;
            // Each execution starts a new fetch using the field values current at that moment.
            AuditCommand = new Command(async () => await ExecuteAuditCommand());

            _catogary = new ObservableCollection<CatogariesMobileColor>();
        }
        async Task ExecuteAuditCommand()
        {
            var pmd = new popupMessageDetails();

            // Values are inserted as they stand, and a null search text or all value becomes an
            // empty string. Example: id "5", location 20, step 10 and no search give
            // ...&id=5&Location=20&step=10&Gov=...&search=&all=.
            string mURL = $"{Settings.ApiUrl}/api/XAuditPage?key=YOUR_API_KEY&id={_catogaryID}&Location={_catogaryCurrentLocation}&step={_step}&Gov={_governorate}&search={_searchText}&all={_all}";

            try
            {
                IsBusy = true;
                var content = await client.GetStringAsync(mURL);
                // A JSON null body deserializes to a null list, which takes the else branch below.
                List<CatogariesMobile> _tmList = JsonConvert.DeserializeObject<List<CatogariesMobile>>(content);
                if (_tmList != null)
                {
                    // The first row is read only on the first page; an empty list has none.
                    if (_firstTime == true && _tmList.Count > 0)
                    {
                        _maxxID = _tmList[0].id;
                        // A header subject that is not numeric reads as a count of 0.
                        int.TryParse(_tmList[0].subject, out _totalCatCount);
                        _firstTime = false;
                    }
                    // If a reply has two or more rows and the first listed item belongs to another
                    // governorate, the old rows are dropped before merging. Switching Governorate
                    // therefore replaces the list instead of appending to it, while a reply of one
                    // row leaves the list alone.
                    if (_tmList.Count > 1 && Catogarrys.Count > 0 && _governorate != Catogarrys[0].Gov)
                    {
                        Catogarrys.Clear();
                    }
                    // A search of one or two characters clears the list on every run, so only its
                    // results show. From three characters on, results are merged with what is
                    // already listed.
                    if (_searchText != null && _searchText != string.Empty && _searchText.Length < 3)
                    {
                        Catogarrys.Clear();
                    }
                    foreach (CatogariesMobile _tmm in _tmList)
                    {
                        // Rows tagged "Header" are never added, even when they are not row 0.
                        if (_tmm.Gov != "Header")
                        {
                            CatogariesMobileColor _cmc = new CatogariesMobileColor();
                            _cmc.id = _tmm.id;
                            _cmc.subject = _tmm.subject;
                            _cmc.Gov = _tmm.Gov;
                            // Every row merged here gets a white background and black text.
                            _cmc.mColor = "#FFFFFF";
                            _cmc.forColor = "#000000";

                            // Ids already present are skipped, so overlapping pages add nothing
                            // twice. The check scans the whole list for each incoming row.
                            if (Catogarrys.Any(o => o.id == _cmc.id) == false)
                            {
                                Catogarrys.Add(_cmc);
                            }
                        }
                    }
                }
                else
                {
                    // A null reply empties the list and sets MaxxID to a large fixed value.
                    Catogarrys.Clear();
                    _maxxID = 999999999;
                }

                IsBusy = false;
                // This broadcast goes to the App after a successful fetch, including an empty one,
                // and the catch blocks send it too.
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
            catch (HttpRequestException)
            {
                // Connection errors, timeouts and cancellations all show the same warning popup
                // with fixed colors and text. HttpClient reports its own timeout as a
                // TaskCanceledException, so a slow server ends in the last block.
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
                // Here the hide broadcast goes out before the popup is pushed, while the two
                // blocks above send it afterwards.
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
