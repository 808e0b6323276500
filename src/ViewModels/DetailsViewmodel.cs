/*
 * Fetches one record by id from the XXDetails endpoint and exposes it as catogryPageModel, whose
 * setter raises a property change for bindings. A status flag lets the fetch run only until a
 * record has been loaded. A null reply or a failure leaves the flag false, so FetchDetailsCommand
 * can try again.
 */
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;
using LorvoNia.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using LorvoNia.Views;
using LorvoNia.Helpers;

namespace LorvoNia.ViewModels
{
    public class DetailsViewModel : BaseViewModel
    {
        private int _id;
        private CatogryPageModel _catogryPageModel;
        /// <summary>
        /// This flag becomes true once a record is loaded, and from then on every fetch call
        /// returns at once.
        /// </summary>
        private bool _status;
        public int id { get { return _id; } set { _id = value; } }
        public bool GetDataStatus { get { return _status; } set { _status = value; } }
        public CatogryPageModel catogryPageModel
        {
            get { return _catogryPageModel; }
            set
            {
                if (_catogryPageModel != value)
                {
                    _catogryPageModel = value;
                    OnPropertyChanged("catogryPageModel");
                }
            }
        }

        public DetailsViewModel(int mid)
        {
            _status = false;
            _id = mid;
            FetchDetailsCommand = new Command(ExecuteFetchDetailsCommand, CanExecuteFetchDetailsCommand);
            // Started without awaiting; catogryPageModel raises its property change when it
            // arrives.
            ExecuteFetchDetailsCommand();
        }
        public ICommand FetchDetailsCommand { get; private set; }

        protected virtual bool CanExecuteFetchDetailsCommand()
        {
            return true;
        }

        protected virtual async void ExecuteFetchDetailsCommand()
        {
            if (_status)
            {
                return;
            }
            string mURL = $"{Settings.ApiUrl}/api/XXDetails/YOUR_API_KEY/{_id}";

            try
            {
                IsBusy = true;
                // A new client, with its own 30-second limit, is created for each call.
                HttpClient client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(30);
                var content = await client.GetStringAsync(mURL);
                CatogryPageModel _tmm = JsonConvert.DeserializeObject<CatogryPageModel>(content);

                // Checking the flag here also stops a second call, started before the first
                // finished, from replacing a record that is already loaded.
                if (_tmm != null && _status == false)
                {
                    _status = true;
                    catogryPageModel = _tmm;
                }
                else if (_tmm == null)
                {
                    // A null parse keeps the flag false, so a later call fetches again.
                    _status = false;
                }

                IsBusy = false;
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
            catch (Exception err)
            {
                // Any failure is absorbed here: the flag keeps its value, and only the busy state
                // and the hide broadcast are updated.
                IsBusy = false;
                err.ToString();
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
        }
    }
}
