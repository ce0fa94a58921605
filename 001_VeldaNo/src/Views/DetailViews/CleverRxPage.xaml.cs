/*
 * Runs a step-by-step drug price lookup: picker events narrow drug, then dose form, then strength,
 * then quantity, each storing the choice and the next list on the bound CleverRxViewModel and
 * showing the next picker while hiding later ones. The choices must be made in that order, since
 * each handler reads the values stored by the earlier ones. The price button calls the view
 * model's PriceDrug, and tapping a result row or coupon button opens that item's CouponUrl. The
 * page and view model talk through MessagingCenter, and the page listens for messages only between
 * OnAppearing and OnDisappearing.
 */
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using VeldaNo.Models;
using System;
using Microsoft.AppCenter.Analytics;
using VeldaNo.Helpers;
using VeldaNo.Views.MasterDetail;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CleverRxPage : BaseContentPage
    {
        public CleverRxPage()
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(CleverRxPage);

                PageTitle = StringHelper._RxComparisionToolPageTitle;

                // On Android the gradient gets both a start and an end colour; on other platforms
                // it gets only a flat background in the start colour.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(Brand.Colors._gradientStartColor);
                }

                NavigationPage.SetHasNavigationBar(this, false);

                // Closes the master-detail side pane when this page is built.
                MasterDetPage.MDPage.IsPresented = false;
            }
            catch (Exception e)
            {
                // Any failure during setup is reported through ExceptionDisplay instead of
                // escaping the constructor.
                ExceptionDisplay(e, "Error occured while initializing CleverRx page.");
            }
        }

        private async Task ComparisonFailure()
        {
            try
            {
                // The alert is queued on the UI thread and not awaited, so the returned task ends
                // before the alert closes; the empty catch covers only the queueing.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Brand._appName, "Unable to find results for this search", StringHelper._ok);
                });
            }
            catch { }
        }

        public void SelectedDrugChanged(object sender, EventArgs e)
        {
            // The cast throws if BindingContext is not a CleverRxViewModel.
            var vm = (CleverRxViewModel)BindingContext;
            Picker picker = sender as Picker;

            // Does nothing when the picker is cleared (SelectedItem null) or drug data has not
            // loaded yet.
            if (picker != null && vm.DrugData != null && picker.SelectedItem != null)
            {
                // An item whose text contains a lower-case "generic", as the "(generic)" entry
                // does, uses the generic dose forms, like the later steps; everything else,
                // including unknown labels, uses brand.
                if (picker.SelectedItem.ToString().Contains("generic"))
                {
                    vm.FormList = vm.DrugData.generic.doseForms.Select(x => x.form).ToList();

                    vm.SelectedDrug = picker.SelectedItem.ToString();

                    // Picking a drug shows the form picker and hides strength, quantity and price,
                    // so changing the drug forces the later steps to be chosen again.
                    vm.FormVisible = true;
                    vm.StrengthVisible = false;
                    vm.QuantityVisible = false;
                    vm.PriceDrugVisible = false;
                }
                else
                {
                    vm.FormList = vm.DrugData.brand.doseForms.Select(x => x.form).ToList();

                    vm.SelectedDrug = picker.SelectedItem.ToString();

                    vm.FormVisible = true;
                    vm.StrengthVisible = false;
                    vm.QuantityVisible = false;
                    vm.PriceDrugVisible = false;
                }
            }
        }

        public void SelectedFormChanged(object sender, EventArgs e)
        {
            var vm = (CleverRxViewModel)BindingContext;
            Picker picker = sender as Picker;

            var form = picker.SelectedItem?.ToString();

            if (picker != null && vm.DrugData != null && vm.SelectedDrug != null && picker.SelectedItem != null)
            {
                // Uses the stored drug label, with the same "generic" test as SelectedDrugChanged,
                // so the form is looked up on the same side that filled FormList.
                if (vm.SelectedDrug.Contains("generic"))
                {
                    // Takes the first dose form whose name equals the chosen one; for example,
                    // "tablet" yields that entry's dispensables, whose strength items become the
                    // strength list.
                    var detailedform = vm.DrugData.generic.doseForms.Where(x => x.form == form).FirstOrDefault();
                    vm.StrengthList = detailedform.dispensables.Select(x => x.strengthItem).ToList();

                    vm.SelectedForm = form;

                    // Showing the strength picker hides quantity and price again, so an earlier
                    // quantity cannot be priced against a new form.
                    vm.StrengthVisible = true;
                    vm.QuantityVisible = false;
                    vm.PriceDrugVisible = false;
                }
                else
                {
                    var detailedform = vm.DrugData.brand.doseForms.Where(x => x.form == form).FirstOrDefault();
                    vm.StrengthList = detailedform.dispensables.Select(x => x.strengthItem).ToList();

                    vm.SelectedForm = form;

                    vm.StrengthVisible = true;
                    vm.QuantityVisible = false;
                    vm.PriceDrugVisible = false;
                }
            }
        }

        public void SelectedStrengthChanged(object sender, EventArgs e)
        {
            var vm = (CleverRxViewModel)BindingContext;

            Picker picker = sender as Picker;
            var strength = picker.SelectedItem?.ToString();

            // SelectedForm must already be set, because the dose form is found again from it
            // rather than from this picker.
            if (picker != null && vm.DrugData != null && vm.SelectedDrug != null && vm.SelectedForm != null && picker.SelectedItem != null)
            {
                if (vm.SelectedDrug.Contains("generic"))
                {
                    var detailedform = vm.DrugData.generic.doseForms.Where(x => x.form == vm.SelectedForm).FirstOrDefault();
                    // Within the stored form, finds the first dispensable whose strength matches;
                    // its dispensed quantities fill the quantity list.
                    var dispensable = detailedform.dispensables.Where(x => x.strengthItem == strength).FirstOrDefault();
                    vm.QuantityList = dispensable.dispensedQuantities.Select(x => x.quantity).ToList();

                    vm.SelectedStrength = strength;

                    vm.QuantityVisible = true;
                    vm.PriceDrugVisible = false;
                }
                else
                {
                    var detailedform = vm.DrugData.brand.doseForms.Where(x => x.form == vm.SelectedForm).FirstOrDefault();
                    var dispensable = detailedform.dispensables.Where(x => x.strengthItem == strength).FirstOrDefault();
                    vm.QuantityList = dispensable.dispensedQuantities.Select(x => x.quantity).ToList();

                    vm.SelectedStrength = strength;

                    vm.QuantityVisible = true;
                    vm.PriceDrugVisible = false;
                }
            }
        }
         
        public void SelectedQuantityChanged(object sender, EventArgs e)
        {
            var vm = (CleverRxViewModel)BindingContext;
            Picker picker = sender as Picker;
            var quantity = picker.SelectedItem?.ToString();

            // Both branches do the same thing: they store the quantity and reveal the price
            // button, which is the last step before pricing.
            if (picker != null && vm.DrugData != null && vm.SelectedDrug != null && vm.SelectedForm != null && picker.SelectedItem != null)
            {
                if (vm.SelectedDrug.Contains("generic"))
                {
                    vm.SelectedQuantity = quantity;

                    vm.PriceDrugVisible = true;
                }
                else
                {
                    vm.SelectedQuantity = quantity;

                    vm.PriceDrugVisible = true;
                }
            }
        }
        public void BtnPriceDrug(object sender, EventArgs e)
        {
            var vm = (CleverRxViewModel)BindingContext;
            try
            {
                // PriceDrug is called synchronously here, so only exceptions it throws before
                // returning reach this catch.
                vm.PriceDrug();
            }
            catch (Exception ex)
            {
                // The error is shown only when a connection exists; offline failures end here
                // without a message.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while retreiving the prices of the selected medicine.");
                }
            }
        }

        void BrandList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only rows flagged HasCoupon open a link; the Uri constructor throws if CouponUrl is
            // not a valid absolute address.
            GoodRxListModel selectedItem = (GoodRxListModel)e.Item;
            if (selectedItem.HasCoupon) Device.OpenUri(new Uri(selectedItem.CouponUrl));
        }
        
        void CheapPharmacylist_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            GoodRxListModel selectedItem = (GoodRxListModel)e.Item;
            if (selectedItem.HasCoupon) Device.OpenUri(new Uri(selectedItem.CouponUrl));
        }

        public async void BtnSearchCleverRx_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The search is requested by message rather than by a direct call, so it reaches
                // the view model only while the subscriptions set up by Subscribe are active.
                MessagingCenter.Send<CleverRxPage>(this, "search");
            }
            catch (Exception ex)
            {
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while retreiving the information of medicine on specified keywords.");
                }
            }
        }

        public void BtnBrand_Clicked(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing the info about Branded medicine");
            }
        }

        public void BtnGeneric_Clicked(object sender, EventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing the info about Generic medicine");
            }
        }

        public void BtnCoupon_Clicked(object sender, EventArgs e)
        {
            var send = (Button)sender;
            // The row's GoodRxListModel comes from the button's CommandParameter, and its URL
            // opens without the HasCoupon check used on row taps.
            GoodRxListModel item = (GoodRxListModel)send.CommandParameter;

            Device.OpenUri(new Uri(item.CouponUrl));
        }

        public void BtnBrandCoupon_Clicked(object sender, EventArgs e)
        {
            var send = (Button)sender;
            GoodRxListModel item = (GoodRxListModel)send.CommandParameter;

            Device.OpenUri(new Uri(item.CouponUrl));

        }

        protected override void OnAppearing()
        {
            // Both sides subscribe on every appearance and are removed in OnDisappearing, so a
            // page shown again still searches and handles its view model's messages.
            ((CleverRxViewModel)BindingContext).Subscribe();
            // The view model sends "back button" to run this page's BackPressed.
            MessagingCenter.Subscribe<CleverRxViewModel>(this, "back button",
                           sender =>
                           {
                               BackPressed();
                           });

            // A "comparison failure" message from the view model shows the no-results alert.
            MessagingCenter.Subscribe<CleverRxViewModel>(this, "comparison failure",
                           async sender =>
                           {
                               await ComparisonFailure();
                           });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Tells the view model to drop its subscriptions, the counterpart of Subscribe in
            // OnAppearing, before this page removes its own two.
            MessagingCenter.Send<CleverRxPage>(this, "terminate subscriptions");
            MessagingCenter.Unsubscribe<CleverRxViewModel>(this, "comparison failure");
            MessagingCenter.Unsubscribe<CleverRxViewModel>(this, "back button");
        }

        public override void BackPressed()
        {
            // Runs the base page's default back-button handling.
            base.OnBackButtonPressed();
        }
    }
}
