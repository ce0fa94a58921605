/*
 * Backs the accumulators page by registering it in the app's back-navigation list and offering an
 * "All Enrollees" / "Family" picker. It also fills two bindable lists with per-person accumulator
 * groups fetched from the member API. The constructor builds the navigation entry and collections,
 * then starts loading the all-enrollees view at once; LoadData is public and can be called again
 * with either enum value. LoadData fetches on a background task and sends every list change and
 * busy-bar update back to the UI thread. There each group's entries are de-duplicated, both lists
 * receive the same groups, and the page's FilterData runs. Errors are shown through the page only
 * when it reports an internet connection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Enums;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.QuickAccess;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class AccumulatorsViewModel : BaseViewModel
    {
        /// <summary>
        /// The page this view model drives; its busy bar, error display, filtering and back
        /// handling are all reached through this reference.
        /// </summary>
        private AccumulatorsPage _viewInstance;
        /// <summary>
        /// Entry added to App.BackNavigationList for this page; built once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly PageModel _navigationPageItem;
        private ObservableCollection<string> _pickerList;
        /// <summary>
        /// Header and data lists are filled with the same groups in LoadData, and both are replaced
        /// with new instances at the end of a successful load.
        /// </summary>
        private ObservableRangeCollection<AccumulatorsModel> _accumulatorsHeaderList;
        private ObservableRangeCollection<AccumulatorsModel> _accumulatorsDataList;
        /// <summary>
        /// IsFamily and IsAllEnrollee are always set as an opposite pair at the start of LoadData.
        /// </summary>
        private bool _isFamily;
        private bool _isAllEnrollee;
        /// <summary>
        /// Holds the picker text; nothing in this class reads it.
        /// </summary>
        private string _pickerSelectedItem;

        public ObservableCollection<string> PickerList
        {
            get { return this._pickerList; }
            set
            {
                this._pickerList = value;
                this.OnPropertyChanged(nameof(this.PickerList));
            }
        }

        public ObservableRangeCollection<AccumulatorsModel> AccumulatorsHeaderList
        {
            get { return this._accumulatorsHeaderList; }
            set
            {
                this._accumulatorsHeaderList = value;
                this.OnPropertyChanged(nameof(this.AccumulatorsHeaderList));
            }
        }
        public ObservableRangeCollection<AccumulatorsModel> AccumulatorsDataList
        {
            get { return this._accumulatorsDataList; }
            set
            {
                this._accumulatorsDataList = value;
                this.OnPropertyChanged(nameof(this.AccumulatorsDataList));
            }
        }
        public bool IsFamily
        {
            get { return this._isFamily; }
            set
            {
                this._isFamily = value;
                this.OnPropertyChanged(nameof(this.IsFamily));
            }
        }

        public bool IsAllEnrollee
        {
            get { return this._isAllEnrollee; }
            set
            {
                this._isAllEnrollee = value;
                this.OnPropertyChanged(nameof(this.IsAllEnrollee));
            }
        }

        public string PickerSelectedItem
        {
            get { return this._pickerSelectedItem; }
            set
            {
                this._pickerSelectedItem = value;
                this.OnPropertyChanged(nameof(this.PickerSelectedItem));
            }
        }

        public AccumulatorsViewModel(AccumulatorsPage accumulatorsPage)
        {
            try
            {
                this._viewInstance = accumulatorsPage;
                _navigationPageItem = new PageModel { Title = StringHelper._accumulatorsPageTitle, TargetType = typeof(AccumulatorsPage) };
                //Since back navigation normally removes pages using pop, but since this page needs refreshing, we need to remove the page using a predicate so it's not re-added to the back navigation.
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(AccumulatorsPage)))
                {
                    // Whether or not an entry existed, this block leaves exactly one
                    // AccumulatorsPage entry in the list, placed at the end.
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(AccumulatorsPage));
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                    App.BackNavigationList.Add(_navigationPageItem);
                this.PickerList = new ObservableCollection<string> { "All Enrollees", "Family" };
                this.AccumulatorsHeaderList = new ObservableRangeCollection<AccumulatorsModel>();
                this.AccumulatorsDataList = new ObservableRangeCollection<AccumulatorsModel>();

                SetTemplateDefaults();

                // LoadData is async void, so the constructor returns before data arrives, and
                // failures after its first await are handled inside LoadData, not by this try.
                this.LoadData(AccumulatorDataCall.AllEnrollees);
            }
            catch (Exception e)
            {
                // Offline, IsConnectedToInternet shows the no-connection alert instead of the error.
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(e, $"Error occured while initializing Accumulators viewmodel.");
                }
            }
        }

        /// <summary>
        /// Shows the hamburger and back button; a back press is passed to the page's own handler.
        /// </summary>
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                this._viewInstance.BackPressed();
            });
        }

        public async void LoadData(AccumulatorDataCall accumulatorDataCall)
        {
            this._viewInstance.BusyBarVisibility = true;
            // Any value other than AllEnrollees is treated as the family view.
            if (accumulatorDataCall == AccumulatorDataCall.AllEnrollees)
            {
                IsFamily = false;
                IsAllEnrollee = true;
            }
            else
            {
                IsFamily = true;
                IsAllEnrollee = false;
            }
            await Task.Run(() =>
            {
                try
                {
                    // A missing "MasterID" or "Access_Token" key throws here and lands in the
                    // outer catch, which hides the busy bar.
                    int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);

                    var memberClient = new MemberClient(Helpers.APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());

                    // The member document is fetched once and passed to whichever accumulator call
                    // follows.
                    var document = memberClient.GetMemberDocument(masterId);

                    var accumulators = new System.Collections.Generic.List<AccumulatorsModel>();

                    if(accumulatorDataCall== AccumulatorDataCall.AllEnrollees)
                    {
                        // The enrollee call needs the master ID as well as the document; the
                        // family call needs only the document.
                        accumulators=memberClient.GetEnrolleeAccumulators(document, masterId);

                    }
                    else
                    {
                        accumulators=memberClient.GetFamilyAccumulators(document);
                    }

                    // An empty result empties the lists, so the previous selection's data does not
                    // stay on screen.
                    if (!accumulators.Any())
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.AccumulatorsHeaderList.Clear();
                            this.AccumulatorsDataList.Clear();
                            this._viewInstance.BusyBarVisibility = false;
                        });
                        return;
                    }

                    // The collections are bound to the page, so they are changed only on the UI
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                            this.AccumulatorsHeaderList.Clear();
                            this.AccumulatorsDataList.Clear();

                            var modelList = new ObservableRangeCollection<AccumulatorsModel>();
                            foreach (var memberAccumulator in accumulators)
                            {
                                // Each source entry becomes a new group that keeps its FullName
                                // and holds only its de-duplicated items.
                                var model = new AccumulatorsModel { FullName = memberAccumulator.FullName };

                                var serializedItems = new System.Collections.Generic.List<string>();
                                var accumulatorItemList = new AccumulatorsModel();

                                // Items are compared by their JSON form, so separate objects with
                                // identical serialized fields count as one and only the first is
                                // kept; for entries A, B, A' where A' serializes like A, the
                                // result is A, B.
                                foreach (var item in memberAccumulator)
                                {
                                    var serializedItem = JsonConvert.SerializeObject(item);
                                    if (!serializedItems.Contains(serializedItem))
                                    {
                                        serializedItems.Add(serializedItem);
                                        accumulatorItemList.Add(item);
                                    }
                                }

                                // Second pass drops null items and relies on the item type's own
                                // equality in Contains.
                                foreach (var item in accumulatorItemList)
                                {
                                    if (item != null)
                                    {
                                        if (!model.Contains(item))
                                        {
                                            model.Add(item);
                                        }
                                    }
                                }

                                modelList.Add(model);
                            }


                            // Both lists receive the same group objects, so header and data rows
                            // share instances.
                            AccumulatorsHeaderList.AddRange(modelList);
                            AccumulatorsDataList.AddRange(modelList);

                            // Distinct uses AccumulatorsModel's equality; assigning new
                            // collections raises PropertyChanged so bindings switch to the new
                            // instances.
                            this.AccumulatorsHeaderList = new ObservableRangeCollection<AccumulatorsModel>(this.AccumulatorsHeaderList.Distinct().ToList());
                            this.AccumulatorsDataList = new ObservableRangeCollection<AccumulatorsModel>(this.AccumulatorsDataList.Distinct().ToList());
                            // Runs after both lists are replaced so the page filters the new data,
                            // not the cleared collections.
                            this._viewInstance.FilterData(null);

                            this._viewInstance.BusyBarVisibility = false;
                        }
                        catch (Exception e)
                        {
                            if (_viewInstance.IsConnectedToInternet())
                            {
                                _viewInstance.ExceptionDisplay(e, $"Error occured while validating data from accumulators api.");
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    // A failed fetch hides the busy bar on the UI thread before any error is
                    // shown.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this._viewInstance.BusyBarVisibility = false;
                        if (_viewInstance.IsConnectedToInternet())
                        {
                            _viewInstance.ExceptionDisplay(ex, $"Error occured while validating data from accumulators api.");
                        }
                    });
                }
            });
        }
    }
}
