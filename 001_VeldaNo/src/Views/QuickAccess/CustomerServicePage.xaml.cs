/*
 * Provides an FAQ search page whose list refills from a web service as the user types in the
 * search entry. The constructor binds a CustomerServiceViewModel, styles the header, wires list
 * events and sets up a one-shot one-second timer that the entry's TextChanged handler restarts on
 * each change. When the timer elapses, SearchBasedOnKeywordAsync queries the service for the
 * current keyword and page number, then rebuilds the view model's Keys collection and toggles
 * NoRecordsMsg. The same message is also toggled as list items scroll out of view.
 */
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views.MasterDetail;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Globalization;
using Timer = System.Timers.Timer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VeldaNo.ViewModels.QuickAccess;
using System.Timers;
using System.Collections.Generic;
using static VeldaNo.Helpers.APIHelper;
using static VeldaNo.Helpers.StringHelper;
using VeldaNo.Helpers;

namespace VeldaNo.Views.QuickAccess
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerServicePage : BaseContentPage
    {
        /// <summary>
        /// Page index sent with each query; every text change resets it to 1, so a new keyword
        /// always starts from the first page.
        /// </summary>
        public int PageNumber { get; set; } = 1;
        CustomerServiceViewModel _viewModelInstance = null;
        public ListView SearchList { get; set; }
        IEventTracker eventTracker;
        /// <summary>
        /// DateTime ticks of the latest text change and of the one before it, used to tell quick
        /// successive typing from a pause.
        /// </summary>
        private long _newTime = 0L;
        private long _oldTime = 0L;
        public CustomerServicePage()
        {
            try
            {
                InitializeComponent();
                eventTracker = DependencyService.Get<IEventTracker>();
                App._currentPage = typeof(CustomerServicePage);
                PageTitle = _customerServicePageTitle;
                SearchList = searchlist;
                _viewModelInstance = new CustomerServiceViewModel(this);
                // Android sets both gradient ends, while other platforms get a flat background in
                // the start colour.
                if (Device.RuntimePlatform == Device.Android)
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }
                BindingContext = _viewModelInstance;
                // Closes the master-detail side menu, so the page is not shown with the menu still
                // open.
                MasterDetPage.MDPage.IsPresented = false;
                NavigationPage.SetHasNavigationBar(this, false);
                searchlist.ItemAppearing += Searchlist_ItemAppearing;
                searchlist.ItemDisappearing += Searchlist_ItemDisappearing;
                searchlist.ItemTapped += Searchlist_ItemTapped;
                searchlist.ItemSelected += Searchlist_ItemSelected;
                // Interval of 1000 ms with AutoReset off, so each start produces at most one
                // search.
                Timer timer = new Timer(1000);
                timer.Enabled = false;
                timer.AutoReset = false;
                // Elapsed is raised on a thread-pool thread, not the UI thread, so the search is
                // started on the UI thread, where the bound list may change.
                timer.Elapsed += new ElapsedEventHandler((object s, ElapsedEventArgs eventargs) => { Device.BeginInvokeOnMainThread(SearchBasedOnKeywordAsync); });

                // Debounce: within one second of the previous change, Stop followed by Start
                // restarts the full interval. For example, keys typed 300 ms apart keep pushing
                // the search back, and it runs once, one second after the last key.
                entrySearch.TextChanged += (object sender, TextChangedEventArgs e) =>
                {
                
                    _newTime = DateTime.Now.Ticks;
                    PageNumber = 1;
                    // Ticks are 100 ns each, so 10,000,000 ticks is one second, which matches the
                    // timer interval. After such a pause the earlier timer has normally already
                    // fired, so Start alone is enough.
                    if ((_newTime - _oldTime) > 10000000)
                    {
                        _oldTime = _newTime;

                    }
                    else
                    {
                        _oldTime = _newTime;
                        timer.Stop();
                    }
                    timer.Start();
                };

                entrySearch.Focused += EntrySearch_Focused;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while initializing customer service page.");
            }
        }



        private void EntrySearch_Focused(object sender, FocusEventArgs e)
        {
        }

        async void SearchBasedOnKeywordAsync()
        {
            try
            {
                // Reading the token through the Properties indexer throws if no token is stored;
                // the catch below handles that.
                APIService service = new APIService(_baseUrl, Application.Current.Properties["Access_Token"].ToString());

                var culture = CultureInfo.CurrentCulture.ToString();
                string keyword = _viewModelInstance.EntrySearchText;
                dynamic ApiResult = "";
                // A culture name such as "es-MX" selects the Spanish query format, and every other
                // culture uses the default one. Both formats receive the page number and the
                // escaped keyword, in that order.
                if (culture.StartsWith("es"))
                {
                    ApiResult = await service.Get<object>(string.Format(_FAQSpanishKeyword, PageNumber, Uri.EscapeDataString(keyword)));
                }
                else
                {
                    ApiResult = await service.Get<object>(string.Format(_FAQKeyword, PageNumber, Uri.EscapeDataString(keyword)));
                }
                // A null or empty response, or one for a keyword since replaced, leaves the current
                // list and message unchanged.
                if (!string.IsNullOrEmpty(ApiResult?.ToString()) && keyword == _viewModelInstance.EntrySearchText)
                    {
                    dynamic deserializedApiResult = JsonConvert.DeserializeObject(ApiResult.ToString());
                    // The list is cleared before it is refilled on the UI thread, so results from one
                    // keyword never mix with another's.
                    _viewModelInstance.Keys.Clear();
                    // When the response has no faqEntity list, Keys stays empty after the clear
                    // and the no-records message is shown.
                    IList faqEntityList = deserializedApiResult?.faqEntity;
                    if (faqEntityList?.Count>0)
                    {
                        foreach (dynamic item in faqEntityList)
                        {
                            _viewModelInstance.Keys.Add(new SearchModel
                            {
                                Question = item.questions,
                                Answer = item.answers
                            });
                        }
                    }

                    // Checks the count after the refill, so an empty result shows the message and
                    // any result hides it.
                    if (!(_viewModelInstance?.Keys?.Count > 0))
                    {
                        Device.BeginInvokeOnMainThread(() => NoRecordsMsg.IsVisible = true);
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() => NoRecordsMsg.IsVisible = false);
                    }
                    
                }

            }

            catch (Exception ex)
            {
                // When the device is offline, the failure is dropped without any message to the
                // user.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while requesting questions related to specific keywords.");
                }
               
            }
        }

        private void Searchlist_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                // Checking for zero first also keeps the Keys[0] access below from running on an
                // empty collection.
                if (_viewModelInstance.Keys.Count == 0)
                {
                    Device.BeginInvokeOnMainThread(() => NoRecordsMsg.IsVisible = true);
                    return;
                }
                // Only the first result leaving view hides the message; other items change
                // nothing.
                if (e.Item == _viewModelInstance.Keys[0])
                {
                    Device.BeginInvokeOnMainThread(() => NoRecordsMsg.IsVisible = false);

                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while requesting for new set of questions.");
            }
        }
    }
}
