/*
 * Code-behind for a page that shows two coupon lists, one of pharmacies and one of brands, and
 * lets the user switch between them with a pair of buttons. Tapping a row or pressing its coupon
 * button opens that row's coupon link in the system browser. The page and its GoodRxViewModel talk
 * through MessagingCenter: the page sends "search" and "terminate subscriptions", and it listens
 * for "back button" and "comparison failure". Those listeners are added each time the page appears
 * and removed when it disappears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Helpers;
using System.Diagnostics.Contracts;
using VeldaNo.ViewModels.MasterDetail;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Models;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoodRxPage : BaseContentPage
    {
        #region Constructor
        public GoodRxPage()
        {
            try
            {
                InitializeComponent();
                SetPharmacyListTemplate();
                // Records this page type as the app's current page, so other code can check which
                // page is showing.
                App._currentPage = typeof(GoodRxPage);
                PageTitle = StringHelper._RxComparisionToolPageTitle;

                // On Android the gradient view gets a start and an end color. On other platforms
                // it gets a flat background in the start color.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Xamarin.Forms.Color.FromHex(Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Xamarin.Forms.Color.FromHex(Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Xamarin.Forms.Color.FromHex(Brand.Colors._gradientStartColor);
                }

                cheapPharmacylist.ItemTapped += CheapPharmacylist_ItemTapped;
                brandList.ItemTapped += BrandList_ItemTapped;

                NavigationPage.SetHasNavigationBar(this, false);
                // Setting IsPresented to false hides the master-detail flyout, so the page opens
                // with the menu closed.
                MasterDetPage.MDPage.IsPresented = false;
            }
            catch (Exception e)
            {
                ExceptionDisplay(e, "Error occured while initializing GoodRx page.");
            }
        }
        #endregion
        #region Private Method

        private async Task ComparisonFailure()
        {
            try
            {
                // DisplayAlert is UI work, so it is posted to the main thread. The surrounding try
                // only covers queuing the work, not the alert that runs later.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.DisplayAlert(Brand._appName, "Unable to find results for this search", StringHelper._ok);

                });
            }
            catch { }
        }
        #endregion
        #region Event Handlers

        void BrandList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the tapped row from staying highlighted.
            brandList.SelectedItem = null;
            var item = (GoodRxListModel)e.Item;
            // Only rows flagged with a coupon open a link. CouponUrl is parsed as an absolute URI
            // before it is opened.
            if (item.HasCoupon)
                Device.OpenUri(new System.Uri(item.CouponUrl));
        }

        void CheapPharmacylist_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            cheapPharmacylist.SelectedItem = null;
            var item = (GoodRxListModel)e.Item;
            if (item.HasCoupon)
                Device.OpenUri(new System.Uri(item.CouponUrl));
        }
        public async void BtnSearchGoodRx_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Sends the search request with this page as sender. The search runs in whichever
                // subscriber handles "search".
                MessagingCenter.Send(this, "search");
            }
            catch (Exception ex)
            {
                // The error is shown only when IsConnectedToInternet() returns true. Otherwise the
                // exception is swallowed.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while retreiving the information of medicine on specified keywords.");
                }

            }

        }
        /// <summary>
        /// Shows the brand list and hides the pharmacy list, then swaps the highlight colors.
        /// BtnGeneric_Clicked does the mirror image, so the two must stay in step.
        /// </summary>
        public void BtnBrand_Clicked(object sender, EventArgs e)
        {
            try
            {
                cheapPharmacylist.IsVisible = false;
                brandList.IsVisible = true;
                brandLayout.BackgroundColor = Color.FromHex(Brand.Colors._selectedBGColor);
                genericLayout.BackgroundColor = Color.FromHex(Brand.Colors._unSelectedBGColor);
                btnBrand.TextColor = Color.White;
                btnGeneric.TextColor = Color.Black;
            }
            catch (Exception ex)
            {
                this.ExceptionDisplay(ex, "Error occured while viewing the info about Branded medicine");
            }
        }
        public void BtnGeneric_Clicked(object sender, EventArgs e)
        {
            try
            {
                cheapPharmacylist.IsVisible = true;
                brandList.IsVisible = false;
                brandLayout.BackgroundColor = Color.FromHex(Brand.Colors._unSelectedBGColor);
                genericLayout.BackgroundColor = Color.FromHex(Brand.Colors._selectedBGColor);
                btnGeneric.TextColor = Color.White;
                btnBrand.TextColor = Color.Black;
            }
            catch (Exception ex)
            {
                this.ExceptionDisplay(ex, "Error occured while viewing the info about Generic medicine");
            }
        }
        public void BtnCoupon_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must hold the row's GoodRxListModel. Unlike the tap
            // handlers, this path opens the link without checking HasCoupon.
            Button generic = (Button)sender;
            GoodRxListModel model = (GoodRxListModel)generic.CommandParameter;
            Device.OpenUri(new Uri(model.CouponUrl));
        }
        public void BtnBrandCoupon_Clicked(object sender, EventArgs e)
        {
            Button brand = (Button)sender;
            GoodRxListModel model = (GoodRxListModel)brand.CommandParameter;
            Device.OpenUri(new Uri(model.CouponUrl));
        }
        #endregion
        #region Protected Methods
        protected override void OnAppearing()
        {
            // Both sides subscribe on every appearance, as OnDisappearing ends both, so a page
            // shown again still searches and handles its view model's messages. Subscriptions
            // are keyed to this page instance and only accept messages sent by a GoodRxViewModel.
            ((GoodRxViewModel)BindingContext).Subscribe();
            MessagingCenter.Subscribe<GoodRxViewModel>(this, "back button", (sender) =>
            {
                BackPressed();
            });

            // A failure message from the view model becomes a "no results" alert on this page.
            MessagingCenter.Subscribe<GoodRxViewModel>(this, "comparison failure", async (sender)=>
            {
                await ComparisonFailure();
            });
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Tells subscribers to drop their subscriptions before this page removes its own
            // listeners.
            MessagingCenter.Send(this, "terminate subscriptions");
            // These unsubscribes pair with the Subscribe calls in OnAppearing; without them a
            // later page instance would also receive the messages.
            MessagingCenter.Unsubscribe<GoodRxViewModel>(this, "comparison failure");
            MessagingCenter.Unsubscribe<GoodRxViewModel>(this, "back button");
        }

        public override void BackPressed()
        {
            // Handles the view model's "back button" message by falling through to the page's
            // default back-button handling.
            base.OnBackButtonPressed();
        }

        #endregion
    }
}
