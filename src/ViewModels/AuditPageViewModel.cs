/*
 * Shows and edits one audit record fetched by id. The constructor starts ExecuteCatCommand, which
 * downloads the record into Details and broadcasts it as "Audit Details". UpdateCommand later
 * sends the fields of that same object back to the server and broadcasts "UpdateComplete" with
 * "Done" or "Error". Views learn of results only through these MessagingCenter messages, because
 * the Details setter raises no property change.
 */
using LorvoNia.Helpers;
using LorvoNia.Models;
using LorvoNia.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorvoNia.ViewModels
{
    public class AuditPageViewModel : BaseViewModel
    {
        private int _id;
        private CatogryPageModel _catogryPageModel;
        /// <summary>
        /// One client with a 30-second timeout serves both the fetch and the update.
        /// </summary>
        private HttpClient client;
        public CatogryPageModel Details
        {
            get { return _catogryPageModel; }
            set { _catogryPageModel = value; }
        }

        public int Id { get { return _id; } set { _id = value; } }

        public ICommand CatCommand { get; private set; }
        public ICommand UpdateCommand { get; private set; }

        public AuditPageViewModel(int id)
        {
            client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            _catogryPageModel = new CatogryPageModel();
            _id = id;

            CatCommand = new Command(async () => await ExecuteCatCommand());
            UpdateCommand = new Command(async () => await ExecuteUpdateCommand());
            // This call is not awaited, so the constructor returns before the record arrives, and
            // until then Details is the empty model created above.
            ExecuteCatCommand();
        }
        private async Task ExecuteUpdateCommand()
        {
            var pmd = new popupMessageDetails();


            // Five values go into the path as they stand, in this order: id, CatogryId,
            // active_or_not, subject and Details. The update therefore sends whatever Details
            // holds when the command runs, which needs the fetch to have finished.
            string mURL = $"{Settings.ApiUrl}/api/XAuditUpdate/YOUR_API_KEY/{_catogryPageModel.id}/{_catogryPageModel.CatogryId}/{_catogryPageModel.active_or_not}/{_catogryPageModel.subject}/{_catogryPageModel.Details}";

            try
            {
                IsBusy = true;
                var content = await client.GetStringAsync(mURL);

                if (content != null)
                {
                    // Only the exact reply "Done" counts as success. The three named replies and
                    // any other text all map to "Error".
                    switch (content)
                    {
                        case "Done":
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Done"); break;
                        case "Exaption":
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Error"); break;
                        case "Not Authorized":
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Error"); break;
                        case "ID NOT FOUND":
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Error"); break;
                        default:
                            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Error"); break;
                    }

                    // This is sent only when a reply was read, and always after the result
                    // message.
                    MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
                }
                IsBusy = false;

            }
            catch
            {
                // A failed request is answered as any reply other than "Done".
                IsBusy = false;
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "UpdateComplete", "Error");
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
            }
        }
        private async Task ExecuteCatCommand()
        {
            var pmd = new popupMessageDetails();


            string mURL = $"{Settings.ApiUrl}/api/XAuditPage/{_id}";

            try
            {
                IsBusy = true;
                var content = await client.GetStringAsync(mURL);
                // Details is replaced by whatever was parsed, so a JSON null body leaves it null.
                _catogryPageModel = JsonConvert.DeserializeObject<CatogryPageModel>(content);

                // The record is broadcast only when one was parsed, and a null result sends
                // neither message.
                if (_catogryPageModel != null)
                {
                    MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Hide Message");
                    MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "Audit Details", _catogryPageModel);
                }
                IsBusy = false;

            }
            catch
            {
                // Any failure, whether from the request or from parsing, shows the network warning
                // popup.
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
        }
    }
}
