/*
 * Backs the drug price comparison page: a search by drug name fills a picker with the generic and
 * brand names, and a later price request for the chosen drug, form, strength and quantity fills a
 * price list. The page drives it through MessagingCenter: a "search" message runs
 * GetRxComparisonData on a worker thread, and "terminate subscriptions" drops both handlers until
 * Subscribe runs again. GetRxComparisonData stores the drug structure in DrugData, which PriceDrug
 * then needs together with the Selected* values and ZipCode. ZipCode is looked up in the
 * background when the model is built. Client results reach bound properties through
 * Device.BeginInvokeOnMainThread.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views.DetailViews;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class CleverRxViewModel : BaseViewModel
    {
        /// <summary>
        /// Each of the four picker lists starts with a single empty entry, so its picker shows one
        /// blank item until a new list is assigned.
        /// </summary>
        List<string> _drugNameList = new List<string>
        {
            ""
        };
        List<string> _formList = new List<string>
        {
            ""
        };
        List<string> _strengthList = new List<string>
        {
            ""
        };
        List<string> _quantityList = new List<string>
        {
            ""
        };

        private string _drugname;
        public string DrugName
        {
            get { return _drugname; }
            set
            {
                _drugname = value;
                OnPropertyChanged(nameof(DrugName));
            }
        }

        private string _zipCode;
        public string ZipCode
        {
            get { return _zipCode; }
            set
            {
                _zipCode = value;
                OnPropertyChanged(nameof(ZipCode));
            }
        }


        private bool _resultantLayout;
        public bool ResultantLayoutVisibility
        {
            get { return _resultantLayout; }
            set
            {
                _resultantLayout = value;
                OnPropertyChanged(nameof(ResultantLayoutVisibility));
            }
        }

        private bool _formVisible;
        public bool FormVisible
        {
            get { return _formVisible; }
            set
            {
                _formVisible = value;
                OnPropertyChanged(nameof(FormVisible));
            }
        }

        private bool _strengthVisible;
        public bool StrengthVisible
        {
            get { return _strengthVisible; }
            set
            {
                _strengthVisible = value;
                OnPropertyChanged(nameof(StrengthVisible));
            }
        }

        private bool _quantityVisible;
        public bool QuantityVisible
        {
            get { return _quantityVisible; }
            set
            {
                _quantityVisible = value;
                OnPropertyChanged(nameof(QuantityVisible));
            }
        }

        private bool _priceDrugVisible;
        public bool PriceDrugVisible
        {
            get { return _priceDrugVisible; }
            set
            {
                _priceDrugVisible = value;
                OnPropertyChanged(nameof(PriceDrugVisible));
            }
        }

        /// <summary>
        /// Filled by GetRxComparisonData from the structure lookup of the first search hit;
        /// PriceDrug reads it to build the NDC, so it is null until a search has completed.
        /// </summary>
        public CleverRxDrugStructureResult DrugData;

        private bool _doagePickerLayout;
        public bool DosagePickerVisibilty
        {
            get { return _doagePickerLayout; }
            set
            {
                _doagePickerLayout = value;
                OnPropertyChanged(nameof(DosagePickerVisibilty));
            }
        }

        /// <summary>
        /// Changes inside an existing List&lt;string&gt; raise no event, so the picker sees new
        /// contents only when a new list is assigned through this setter.
        /// </summary>
        public List<string> DrugNameList
        {
            get { return _drugNameList; }
            set
            {
                _drugNameList = value;
                OnPropertyChanged(nameof(DrugNameList));
            }
        }


        private string _selectedDrugName;
        public string SelectedDrugName
        {
            get { return _selectedDrugName; }
            set
            {
                _selectedDrugName = value;
                OnPropertyChanged(nameof(SelectedDrugName));
            }
        }

        public List<string> FormList
        {
            get { return _formList; }
            set
            {
                _formList = value;
                OnPropertyChanged(nameof(FormList));
            }
        }

        public List<string> StrengthList
        {
            get { return _strengthList; }
            set
            {
                _strengthList = value;
                OnPropertyChanged(nameof(StrengthList));
            }
        }

        public List<string> QuantityList
        {
            get { return _quantityList; }
            set
            {
                _quantityList = value;
                OnPropertyChanged(nameof(QuantityList));
            }
        }

        /// <summary>
        /// Holds one of the DrugNameList entries; PriceDrug treats it as generic when it contains
        /// "generic", which the first entry does through its " (generic)" suffix.
        /// </summary>
        public string SelectedDrug { get; set; }



        /// <summary>
        /// Set from inside the assembly; PriceDrug passes form and strength to
        /// DrugData.CalculateNDC and parses the quantity as an integer.
        /// </summary>
        public string SelectedForm { get; internal set; }

        public string SelectedStrength { get; internal set; }

        public string SelectedQuantity { get; internal set; }


        ObservableCollection<VeldaNo.Models.GoodRxListModel> _drugList;
        ObservableCollection<VeldaNo.Models.GoodRxListModel> _brandDrugList;

        private string _pickerSelectedForm;
        public string PickerSelectedForm
        {
            get { return _pickerSelectedForm; }
            set
            {
                _pickerSelectedForm = value;
                OnPropertyChanged(nameof(PickerSelectedForm));
            }
        }

        private bool _resultText;
        public bool ResultTextVisibility
        {
            get { return _resultText; }
            set
            {
                _resultText = value;
                OnPropertyChanged(nameof(ResultTextVisibility));
            }
        }

        private string _outputText = StringHelper._defaultRxToolMessage;
        public string OutputText
        {
            get { return _outputText; }
            set
            {
                _outputText = value;
                OnPropertyChanged(nameof(OutputText));
            }
        }

        private string _quantity;
        public string Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        private string _dosage;
        public string Dosage
        {
            get { return _dosage; }
            set
            {
                _dosage = value;
                OnPropertyChanged(nameof(Dosage));
            }
        }


        private string _genericName;
        public string GenericName
        {
            get { return _genericName; }
            set
            {
                _genericName = value;
                OnPropertyChanged(nameof(GenericName));
            }
        }
        private string _form;
        public string Form
        {
            get { return _form; }
            set
            {
                _form = value;
                OnPropertyChanged(nameof(Form));
            }
        }

        public ObservableCollection<VeldaNo.Models.GoodRxListModel> DrugList
        {
            get { return _drugList; }
            set
            {
                _drugList = value;
                OnPropertyChanged(nameof(DrugList));
            }
        }

        public ObservableCollection<VeldaNo.Models.GoodRxListModel> BrandDrugList
        {
            get { return _brandDrugList; }
            set
            {
                _brandDrugList = value;
                OnPropertyChanged(nameof(BrandDrugList));
            }
        }

        private bool _pricesVisible;
        public bool PricesVisible
        {
            get { return _pricesVisible; }
            set
            {
                _pricesVisible = value;
                OnPropertyChanged(nameof(PricesVisible));
            }
        }

        private ObservableCollection<VeldaNo.Models.Price> _cleverRXDrugPrices;
        /// <summary>
        /// PriceDrug replaces this collection as a whole rather than filling it in place.
        /// </summary>
        public ObservableCollection<VeldaNo.Models.Price> CleverRXDrugPrices
        {
            get { return _cleverRXDrugPrices; }
            set
            {
                _cleverRXDrugPrices = value;
                OnPropertyChanged(nameof(CleverRXDrugPrices));
            }
        }

        public ObservableCollection<VeldaNo.Models.GoodRxModel> MedicineList { get; set; }
        /// <summary>
        /// Entry for this page in the app-wide back navigation list, built once per view model.
        /// </summary>
        private readonly PageModel _navigationPageItem;


        /// <summary>
        /// Building the model starts the zip code lookup, sets up the back button and subscribes to
        /// the page's messages; ZipCode is still null when the constructor returns.
        /// </summary>
        public CleverRxViewModel()
        {
            ResultantLayoutVisibility = false;
            ResultTextVisibility = true;
            OutputText = StringHelper._defaultRxToolMessage;
            MedicineList = new ObservableCollection<VeldaNo.Models.GoodRxModel>();
            DrugList = new ObservableCollection<VeldaNo.Models.GoodRxListModel>();
            BrandDrugList = new ObservableCollection<VeldaNo.Models.GoodRxListModel>();
            _navigationPageItem = new PageModel
            {
                Title = StringHelper._RxComparisionToolPageTitle,
                TargetType = typeof(CleverRxPage)
            };
            // Any earlier CleverRxPage entries are removed before adding this one, so the back list
            // holds exactly one entry for this page type.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(CleverRxPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(CleverRxPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }

            CurrentZipCode();

            SetTemplateDefaults();

            Subscribe();
        }

        /// <summary>
        /// Listens for the page's "search" and "terminate subscriptions" messages; the page calls
        /// it again each time it reappears.
        /// </summary>
        public void Subscribe()
        {
            // Removing both subscriptions first keeps a repeated call from adding a second
            // handler, which MessagingCenter would otherwise call as well.
            Unsubscribe();

            MessagingCenter.Subscribe<CleverRxPage>(this, "search", async (sender) =>
            {
                try
                {
                    // ConfigureAwait(false) lets the rest of the handler run on a worker thread,
                    // so the catch below marshals its UI change to the main thread.
                    await GetRxComparisonData().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // A failed search clears the busy bar and tells the page.
                    Device.BeginInvokeOnMainThread(() => BusyBarVisibility = false);
                    MessagingCenter.Send(this, "comparison failure");
                }
            });

            MessagingCenter.Subscribe<CleverRxPage>(this, "terminate subscriptions", (sender) =>
            {
                // This also removes the handler that is running, so no message reaches the model
                // until Subscribe is called again.
                Unsubscribe();
            });
        }

        /// <summary>
        /// Builds a price request from the current selections and ZipCode and fetches prices with a
        /// blocking client call on the calling thread. A null DrugData or SelectedDrug throws
        /// NullReferenceException, and SelectedQuantity must parse as an int: "30" gives 30, while
        /// "30 tablets" throws FormatException.
        /// </summary>
        internal void PriceDrug()
        {
            CleverRXDrugPriceRequest r = new CleverRXDrugPriceRequest();

            // Choosing "abc (generic)" gives IsGeneric true and forceBranded false, while the
            // plain brand entry gives the reverse.
            bool IsGeneric = SelectedDrug.Contains("generic");
            r.ndc = DrugData.CalculateNDC(IsGeneric, SelectedForm, SelectedStrength);
            r.zipcode = ZipCode;
            r.quantity = int.Parse(SelectedQuantity);
            r.forceBranded = !SelectedDrug.Contains("generic");
            CleverRxClient client = new CleverRxClient();
            client.AuthorizeClient();
            CleverRXDrugPriceResult DrugPrices = client.PriceDrug(r);
            Device.BeginInvokeOnMainThread(() =>
            {
                // A reply without a price list shows an empty list.
                CleverRXDrugPrices = new ObservableCollection<Price>(DrugPrices?.prices ?? new List<Price>());
                PricesVisible = true;
            });
        }

        /// <summary>
        /// Unsubscribing from a message with no subscription does nothing in MessagingCenter, which
        /// lets Subscribe call this on its first run.
        /// </summary>
        private void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<CleverRxPage>(this, "search");
            MessagingCenter.Unsubscribe<CleverRxPage>(this, "terminate subscriptions");
        }

        /// <summary>
        /// Back navigation itself is left to whatever listens for the "back button" message from
        /// this model.
        /// </summary>
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                MessagingCenter.Send<CleverRxViewModel>(this, "back button");

            });
        }

        /// <summary>
        /// Starts the postal code lookup without waiting for it; the busy bar stays until
        /// SetZipCode has finished and ZipCode is filled in then.
        /// </summary>
        public  void CurrentZipCode()
        {
            // Determines the current zipcode based on where the user is located

            BusyBarVisibility = true;
            // The returned task is not awaited, so the constructor goes on at once; until it
            // finishes ZipCode stays null, and a PriceDrug call in that window sends a null zip
            // code.
            SetZipCode().ConfigureAwait(false);

        }

        /// <summary>
        /// Runs the lookup on a worker thread; ZipCode and the busy bar are set on the UI thread.
        /// </summary>
        private async Task SetZipCode()
        {
            await Task.Run(async () =>
            {
                try
                {
                    GooglePlaceServices googlePlacesService = new GooglePlaceServices();
                    string zipCode = await googlePlacesService.GetZipCodeAsync();
                    Device.BeginInvokeOnMainThread(() => ZipCode = zipCode);
                }
                finally
                {
                    // The finally clears the busy bar even when the lookup throws; the exception
                    // itself then stays in the returned task.
                    Device.BeginInvokeOnMainThread(() => BusyBarVisibility = false);
                }
            });
        }

        /// <summary>
        /// Maps one price detail to a list row; a null detail gives an empty row, and the price is
        /// formatted with two decimals in the current culture, so 12.5 becomes "$12.50" where the
        /// decimal separator is a point.
        /// </summary>
        private GoodRxListModel ConvertPriceDetailToCompareListModel(PriceDetail priceDetail)
        {
            if (priceDetail == null)
                return new GoodRxListModel();

            return new GoodRxListModel
            {
                Pharmacy = priceDetail.Pharmacy,
                Prices = string.Format("${0:F2}", priceDetail.Price),
                CouponUrl = priceDetail.CouponUrl,
                CurrencySymbol = StringHelper._iconCurrencySymbol
            };
        }

        /// <summary>
        /// Hides the default result text and shows the busy bar before the blocking client calls
        /// run on a worker thread. An empty or null DrugName skips the search and only clears the
        /// busy bar, leaving the result text hidden. Any client exception leaves this method before
        /// the busy bar is cleared, so the "search" handler's catch clears it instead.
        /// </summary>
        public async Task GetRxComparisonData()
        {
            BusyBarVisibility = true;
            ResultTextVisibility = false;
           
            await Task.Run(async () =>
            {
                if (!string.IsNullOrEmpty(DrugName))
                {
                    CleverRxClient CleverClient = new CleverRxClient();
                    CleverClient.AuthorizeClient();
                    CleverRxDrugSearchResult cleverDrugSearchResults = CleverClient.SearchDrug(DrugName);
                    // With no search results the structure lookup runs with an empty name, finds
                    // no drug and ends in the failure alert of the "search" handler.
                    string TrueDrugName = "";
                    if (cleverDrugSearchResults.results.Count > 0)
                    {
                        TrueDrugName = cleverDrugSearchResults.results.First();
                    }
                    // DrugData is written here on the worker thread and later read by PriceDrug.
                    DrugData = CleverClient.SearchDrugStructure(TrueDrugName);
                    List<string> tempDrugNameList = new List<string>();
                    // The picker holds exactly two entries: the generic name with a " (generic)"
                    // suffix first, so "abc" becomes "abc (generic)", then the brand name;
                    // PriceDrug relies on that suffix.
                    tempDrugNameList.Add(DrugData.generic.name + " (generic)");
                    tempDrugNameList.Add(DrugData.brand.name);
                    // The pickers are bound to the view, so they are changed on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DosagePickerVisibilty = true;
                        DrugNameList = tempDrugNameList;
                    });
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    BusyBarVisibility = false;
                });
            });
        }
    }
}
