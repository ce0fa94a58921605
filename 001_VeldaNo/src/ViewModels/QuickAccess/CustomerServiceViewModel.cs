/*
 * Backs the customer service page. It registers the page in the app's back-navigation list, reads
 * the member ID and service phone from application properties, and loads a page of FAQ questions
 * into Keys. The page number comes from the page itself. The API result is parsed as dynamic JSON,
 * whose faqEntity array supplies the questions and answers. Loading starts from the constructor
 * without being awaited, so Keys fills after the page appears and raises a collection change as
 * each item is added.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views.QuickAccess;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.QuickAccess
{
    /// <summary>
    /// View model for the customer service page: the member ID and service phone stored by the
    /// dashboard, and the FAQ list the page searches and pages through.
    /// </summary>
    public class CustomerServiceViewModel : BaseViewModel
    {
        private CustomerServicePage _viewInstance;
        private readonly PageModel _navigationPageItem;
        private string _entrySearchText;

        /// <summary>
        /// Only appended to; nothing here clears it, so each LoadData call adds its page after the
        /// earlier ones.
        /// </summary>
        public ObservableCollection<SearchModel> Keys { get; set; } = new ObservableCollection<SearchModel>();
        // The list binds to this name; the page fills and reads Keys.
        public ObservableCollection<SearchModel> Keywords => Keys;
        public string MemberID { get; set; }
        public string CustomerServiceNumber { get; set; }

        public string EntrySearchText
        {
            get => _entrySearchText;
            set
            {
                _entrySearchText = value;
                OnPropertyChanged("EntrySearchText");
            }
        }

        public CustomerServiceViewModel(CustomerServicePage customerServicePage)
        {
            _viewInstance = customerServicePage;
            // The entry this page contributes to App.BackNavigationList.
            _navigationPageItem = new PageModel()
            {
                Title = StringHelper._customerServicePageTitle,
                TargetType = typeof(CustomerServicePage)
            };
            // Any earlier entry for this page type is removed first, so the list holds at most one
            // and it moves to the end. For example, [Home, CustomerService, Benefits] becomes
            // [Home, Benefits, CustomerService] when this page opens again.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(CustomerServicePage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(CustomerServicePage));
            }
            App.BackNavigationList.Add(_navigationPageItem);

            // Both values are stored by the dashboard when it loads the member document.
            Application.Current.Properties.TryGetValue("MemberID", out object memberId);
            // TryGetValue leaves the out value null when a key is absent, so MemberID or
            // CustomerServiceNumber becomes null instead of the constructor throwing.
            Application.Current.Properties.TryGetValue("CustomerServiceNumber", out object phone);
            MemberID = memberId?.ToString();
            CustomerServiceNumber = phone?.ToString();

            SetTemplateDefaults();
            LoadData();
        }

        /// <summary>
        /// Loads the first page of questions; further pages come as the list scrolls.
        /// </summary>
        private async void LoadData()
        {
            // The method is async void, so no caller can observe its exceptions; every failure has
            // to be handled in the catch here.
            try
            {
                _viewInstance.BusyBarVisibility = true;
                APIService service = new APIService(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                // _FAQInitial is a format string filled with the page's PageNumber. The result is
                // requested as object and then handled dynamically.
                dynamic apiResult = await service.Get<object>(string.Format(APIHelper._FAQInitial, _viewInstance.PageNumber));
                // A null or empty response adds nothing, and the busy bar is still cleared.
                if (!string.IsNullOrEmpty(apiResult?.ToString()))
                {
                    dynamic deserializedApiResult = JsonConvert.DeserializeObject(apiResult.ToString());
                    // A response without faqEntity gives null here, and the count test then skips
                    // the loop.
                    IList faqEntityList = deserializedApiResult?.faqEntity;
                    if (faqEntityList?.Count > 0)
                    {
                        foreach (dynamic item in faqEntityList)
                        {
                            // questions and answers are read as dynamic members of each JSON item.
                            Keys.Add(new SearchModel { Question = item.questions, Answer = item.answers });
                        }
                    }
                }
                _viewInstance.BusyBarVisibility = false;
            }
            catch (Exception ex)
            {
                _viewInstance.BusyBarVisibility = false;
                if (_viewInstance.IsConnectedToInternet())
                {
                    // The busy bar was hidden before this await, so it does not stay on while the
                    // error is displayed.
                    await _viewInstance.ExceptionDisplay(ex, "Error occured while loading the questions in customer service page.");
                }
            }
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => _viewInstance.BackPressed());
        }
    }
}
