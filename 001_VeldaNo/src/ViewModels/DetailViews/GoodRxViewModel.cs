/*
 * Backs a drug price comparison page. When built, it looks up the device's zip code; then, on each
 * "search" message from the page, it queries prices for the entered drug name twice and fills
 * bindable collections and detail fields. The query with flag true fills the brand list and the
 * query with flag false fills the generic list. Lookups and requests run on pool threads, and
 * bound values set after an await go through the main thread. The constructor adds the page to the
 * app's back navigation list and subscribes to page messages, which stay active until the page
 * sends "terminate subscriptions".
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Clients;
using VeldaNo.Views;
using VeldaNo.Views.DetailViews;

namespace VeldaNo.ViewModels.DetailViews
{
    /// <summary>
    /// Each setter raises a change notification even when the value is unchanged.
    /// </summary>
    public class GoodRxViewModel : BaseViewModel
    {
        private string _drugname;
        private string _zipCode;
        private bool _resultantLayout;
        private bool _resultText;
        private string _quantity;
        private string _dosage;
        private string _genericName;
        private string _form;
        /// <summary>
        /// Starts as the default prompt; the constructor assigns the same message again, which also
        /// raises a change notification.
        /// </summary>
        private string _outputText = StringHelper._defaultRxToolMessage;
        private ObservableCollection<GoodRxListModel> _drugList;
        private ObservableCollection<GoodRxListModel> _brandDrugList;
        /// <summary>
        /// Entry this instance puts in the app's back navigation list; built once in the
        /// constructor.
        /// </summary>
        private readonly PageModel _navigationPageItem;

        public string DrugName
        {
            get => _drugname;
            set
            {
                _drugname = value;
                OnPropertyChanged(nameof(DrugName));
            }
        }

        public string ZipCode
        {
            get => _zipCode;
            set
            {
                _zipCode = value;
                OnPropertyChanged(nameof(ZipCode));
            }
        }

        public bool ResultantLayoutVisibility
        {
            get => _resultantLayout;
            set
            {
                _resultantLayout = value;
                OnPropertyChanged(nameof(ResultantLayoutVisibility));
            }
        }

        public bool ResultTextVisibility
        {
            get => _resultText;
            set
            {
                _resultText = value;
                OnPropertyChanged(nameof(ResultTextVisibility));
            }
        }

        public string OutputText
        {
            get => _outputText;
            set
            {
                _outputText = value;
                OnPropertyChanged(nameof(OutputText));
            }
        }

        public string Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public string Dosage
        {
            get => _dosage;
            set
            {
                _dosage = value;
                OnPropertyChanged(nameof(Dosage));
            }
        }

        public string GenericName
        {
            get => _genericName;
            set
            {
                _genericName = value;
                OnPropertyChanged(nameof(GenericName));
            }
        }

        public string Form
        {
            get => _form;
            set
            {
                _form = value;
                OnPropertyChanged(nameof(Form));
            }
        }

        public ObservableCollection<GoodRxListModel> DrugList
        {
            get => _drugList;
            set
            {
                _drugList = value;
                OnPropertyChanged(nameof(DrugList));
            }
        }

        public ObservableCollection<GoodRxListModel> BrandDrugList
        {
            get => _brandDrugList;
            set
            {
                _brandDrugList = value;
                OnPropertyChanged(nameof(BrandDrugList));
            }
        }

        /// <summary>
        /// Auto-property with no change notification, so replacing the whole collection does not
        /// refresh bindings. Nothing in this class adds items to it.
        /// </summary>
        public ObservableCollection<GoodRxModel> MedicineList { get; set; }
        
        public GoodRxViewModel()
        {
            ResultantLayoutVisibility = false;
            ResultTextVisibility = true;
            OutputText = StringHelper._defaultRxToolMessage;
            MedicineList = new ObservableCollection<GoodRxModel>();
            DrugList = new ObservableCollection<GoodRxListModel>();
            BrandDrugList = new ObservableCollection<GoodRxListModel>();
            _navigationPageItem = new PageModel { Title = StringHelper._RxComparisionToolPageTitle, TargetType = typeof(GoodRxPage) };
            // Both branches end by appending a new entry, so the page appears exactly once and at
            // the end; for example [Home, Rx, Settings] becomes [Home, Settings, Rx].
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(GoodRxPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(GoodRxPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }
            // The zip lookup only starts here and is not awaited, so ZipCode can still be empty
            // when the constructor returns or when the first search runs.
            CurrentZipCode();
            SetTemplateDefaults();
            Subscribe();
        }

        /// <summary>
        /// Subscribes this instance to "search"; the page calls it again each time it reappears.
        /// </summary>
        public void Subscribe()
        {
            // Removing first keeps one handler per message when Subscribe is called again;
            // otherwise a single "search" would start several comparisons.
            Unsubscribe();

            // The subscriptions stay until the page sends "terminate subscriptions", so a page
            // that skips that message leaves this view model receiving searches.
            MessagingCenter.Subscribe<GoodRxPage>(this, "search", async (sender) =>
            {
                try
                {
                    await GetRxComparisonData().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // A failed search clears the busy bar and tells the page.
                    Device.BeginInvokeOnMainThread(() => BusyBarVisibility = false);
                    MessagingCenter.Send(this, "comparison failure");
                }
            });
            
            MessagingCenter.Subscribe<GoodRxPage>(this, "terminate subscriptions", (sender) =>
            {
                Unsubscribe();
            });
        }
        private void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<GoodRxPage>(this, "search");
            MessagingCenter.Unsubscribe<GoodRxPage>(this, "terminate subscriptions");
        }
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            // The button only broadcasts "back button" with this instance as sender; any
            // navigation is left to subscribers of that message.
            BackButtonCommand = new Command(() =>
            {
                MessagingCenter.Send(this, "back button");
            });
        }
        
        public void CurrentZipCode()
        {            
            BusyBarVisibility = true;                            
            // SetZipCode is not awaited; it clears the busy bar once the lookup has finished.
            // ConfigureAwait here only returns an awaitable that nothing awaits.
            SetZipCode().ConfigureAwait(false);
        }

        private async Task SetZipCode()
        {
            // The lookup runs on a pool thread; ZipCode and the busy bar are set on the UI thread.
            await Task.Run(async () =>
            {
                try
                {
                    var googlePlacesService = new GooglePlaceServices();
                    var zipCode = await googlePlacesService.GetZipCodeAsync();
                    // ZipCode is assigned only when the lookup returns. If it throws, the old
                    // value stays and the finally block still clears the busy bar.
                    Device.BeginInvokeOnMainThread(() => ZipCode = zipCode);
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() => BusyBarVisibility = false);
                }
            });
        }

        private GoodRxListModel ConvertPriceDetailToCompareListModel(PriceDetail priceDetail)
        {
            // A null entry still produces a row, but with every field unset, so price lists keep
            // one row per source entry.
            if (priceDetail == null) return new GoodRxListModel();
            // The price is formatted with two decimals after a literal dollar sign; a Price of
            // 12.5 gives "$12.50" under a culture that uses a point as its decimal separator.
            return new GoodRxListModel
            {
                Pharmacy = priceDetail.Pharmacy,
                Prices = $"${priceDetail.Price:F2}",
                CouponUrl = priceDetail.CouponUrl,                
                CurrencySymbol = StringHelper._iconCurrencySymbol
            };
        }

        public async Task GetRxComparisonData()
        {
            // The busy bar is set before the pool-thread work starts and is cleared from inside
            // it, or by the "search" handler if this method throws.
            BusyBarVisibility = true;
            ResultTextVisibility = false;
            
            await Task.Run(async () =>
                {
                    // With an empty or null name, no request is made. The lists and fields keep
                    // their previous values, and only the busy bar is cleared.
                    if (!string.IsNullOrEmpty(DrugName))
                    {
                        // Reads the access token from the application's property store on every
                        // search. A client is created for each call and is not reused.
                        var client = new RxCompareClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                        GoodRxAPIModel brandData = await client.GetRxComparisonResults(DrugName, true, ZipCode);
                        // The two requests run one after the other, not in parallel, so a search
                        // takes roughly the sum of both response times.
                        GoodRxAPIModel genericData = await client.GetRxComparisonResults(DrugName, false, ZipCode);

                        // Results are shown only when both responses carry data. If either one is
                        // missing, everything is cleared and the page gets "comparison failure".
                        if (brandData?.Data != null && genericData?.Data != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The collections are cleared and refilled in place, not replaced,
                                // so the bound list views keep the same collection instances.
                                BrandDrugList.Clear();
                                DrugList.Clear();
                                ResultantLayoutVisibility = true;
                                ResultTextVisibility = false;
                                
                                foreach (var item in brandData.Data?.PriceDetail)
                                {
                                    BrandDrugList.Add(ConvertPriceDetailToCompareListModel(item));
                                }
                                
                                foreach (var item in genericData.Data?.PriceDetail)
                                {
                                    DrugList.Add(ConvertPriceDetailToCompareListModel(item));
                                }

                                // Takes the first generic name, or null when any link in the chain
                                // is missing.
                                GenericName = genericData.Data.EquivalentDrugs?.GenericDrugs?.GenericNames?.FirstOrDefault();
                                // Quantity, form and dosage come only from the generic response,
                                // even when the brand response holds different values.
                                Quantity = genericData.Data.Quantity.ToString();
                                Form = genericData.Data.Form;
                                Dosage = genericData.Data.Dosage;
                            });
                        }
                        else
                        {                            
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                BrandDrugList.Clear();
                                DrugList.Clear();
                                GenericName = string.Empty;
                                Quantity = string.Empty;
                                Form = string.Empty;
                                Dosage = string.Empty;
                            });
                            // Sent from the worker thread right after queuing the clear, so the
                            // page may handle the failure before the main thread has emptied the
                            // lists.
                            MessagingCenter.Send(this, "comparison failure");
                        }
                    }
                    // The busy bar is cleared after every search that does not throw; the "search"
                    // handler clears it after one that does.
                    Device.BeginInvokeOnMainThread(() =>
                    {                        
                        BusyBarVisibility = false;                        
                    });
                });
        }
    }
}
