/*
 * Code-behind for the claims list page. The constructor builds the group-header and claim-card
 * templates in code, records the page in the app's back-navigation list, colours the background
 * per platform and wires button and tap events. The filter and display buttons don't touch data
 * here: they show or hide the filter panel, flip checkbox icons and send MessagingCenter messages
 * from this page. OnAppearing subscribes to the view model's "back button" message and
 * OnDisappearing removes it, so BackPressed is reached that way only while the page is shown. A
 * flag lets only one claim detail page be pushed until the page appears again.
 */
using System;
using System.Linq;
using VeldaNo.CustomControls;
using VeldaNo.Models;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsPage : BaseContentPage
    {

        public int _selectedIndex = 0;
        /// <summary>
        /// Set on the first tap in ClaimsList_ItemTapped and cleared only in OnAppearing, so it
        /// blocks repeated detail pushes while a detail page is opening.
        /// </summary>
        bool _claimsItemClicked;
        /// <summary>
        /// The back-navigation entry for this page, with its title and its type as the target.
        /// </summary>
        public PageModel _navigationPageItem;

        public ClaimsPage()
        {
            try
            {
                InitializeComponent();
                // The month header and the claim card are built in code by their loaders.
                claimsList.GroupHeaderTemplate = header = new DataTemplate(new MonthHeaderTemplate { root = this }.LoadDataTemplate);
                // parentValues hands this page to the item loader, along with root.
                claimsList.ItemTemplate = itemList = new DataTemplate(new ItemTemplateLoader { root = this, parentValues = new object[] { this } }.LoadDataTemplate);

                _navigationPageItem = new PageModel { Title = Helpers.StringHelper._claimsPageTitle, TargetType = typeof(ClaimsPage) };
                // Drops every existing ClaimsPage entry and appends a fresh one, so the list keeps
                // one entry for this page, at the end. For example, [Home, Claims, Profile]
                // becomes [Home, Profile, Claims].
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(ClaimsPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(ClaimsPage));
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                App._currentPage = typeof(ClaimsPage);

                PageTitle = Helpers.StringHelper._claimsPageTitle;

                //Set background colors
                if (Device.RuntimePlatform == "Android")
                {
                    // Android gets a two-colour gradient, while other platforms get only the start
                    // colour as a flat background.
                    stackGradient.StartColor = Color.FromHex(Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(Brand.Colors._gradientStartColor);
                }

                //Hide nav bar
                NavigationPage.SetHasNavigationBar(this, false);

                //hide master page when backmaster page is opened
                MasterDetPage.MDPage.IsPresented = false;

                // Both toggles start unchecked. Their click handlers read the icon string back to
                // decide the next state, so the icon is the only record of on or off.
                btnDisplayClaimNumber.Image = Helpers.StringHelper._iconClaimsUncheckedCheckbox;
                btnDisplayTotalBilled.Image = Helpers.StringHelper._iconClaimsUncheckedCheckbox;

                //event
                btnCloseFilter.Clicked += BtnCloseFilter_Clicked;
                claimsList.ItemTapped += ClaimsList_ItemTapped;
            }
            catch (Exception ex)
            {
                // Any failure skips the remaining steps, so the page can be left with events
                // unwired or colours unset.
                ExceptionDisplay(ex, "Error occured while initializing Cliams page.");
            }
        }

        private void BtnCloseFilter_Clicked(object sender, EventArgs e)
        {
            viewFilter.IsVisible = false;
        }

        void ClaimsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Taps that arrive after the first one are ignored until OnAppearing clears the
                // flag, for example when the modal detail page closes.
                if (_claimsItemClicked == false)
                {
                    _claimsItemClicked = true;
                    var selectedItem = (ClaimsModel)e.Item;
                    Navigation.PushModalAsync(new ClaimsDetailsPage(selectedItem));
                    claimsList.SelectedItem = null;
                }
                // Clearing the selection removes the row highlight and lets the same row fire
                // ItemTapped again later.
                claimsList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while retreiving data related to specific claim.");
            }
        }

        public void BtnClaimFilters_Clicked(object sender, EventArgs e)
        {
            viewFilter.IsVisible = true;
        }

        //scroll to filter when element becomes visible
        public async void ScrollToFilter()
        {
            // Scrolls the filter view to position (1, 1), animated.
            await viewFilter.ScrollToAsync(1, 1, true);
        }

        /// <summary>
        /// Button to display  / hide claim number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnDisplayClaimNumber_Clicked(object sender, EventArgs e)
        {
            // The message carries no on/off value, only this page as sender. The icon swap below
            // flips checked to unchecked or unchecked to checked.
            MessagingCenter.Send(this, "toggle claim number");

            //change image based on control state
            btnDisplayClaimNumber.Image = (string)btnDisplayClaimNumber.Image == Helpers.StringHelper._iconClaimsCheckedCheckbox ?
                                                            Helpers.StringHelper._iconClaimsUncheckedCheckbox : Helpers.StringHelper._iconClaimsCheckedCheckbox;

        }

        /// <summary>
        ///  Button to display / hide total billed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnDisplayTotalBilled_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "toggle total billed");

            //change image based on control state
            btnDisplayTotalBilled.Image = (string)btnDisplayTotalBilled.Image == Helpers.StringHelper._iconClaimsCheckedCheckbox ?
                                                            Helpers.StringHelper._iconClaimsUncheckedCheckbox : Helpers.StringHelper._iconClaimsCheckedCheckbox;

        }

        /// <summary>
        /// Button to apply after data filtration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnApplyFilter_Clicked(object sender, EventArgs e)
        {
            try
            {
                viewFilter.IsVisible = false;
                // The panel is hidden before the message is sent, so it is already hidden if a
                // subscriber throws.
                MessagingCenter.Send(this, "filter claims");
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while retrieving data with specified filter.");
            }
        }

        /// <summary>
        /// Display data without any filter
        /// </summary>
        private void DisplayData()
        {
            // MessagingCenter runs subscribers synchronously inside Send, so the busy bar is on
            // only while they run in this call.
            BusyBarVisibility = true;
            MessagingCenter.Send(this, "filter claims");
            BusyBarVisibility = false;
        }

        /// <summary>
        /// Button to cancel filter changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnCancelFilter_Clicked(object sender, EventArgs e)
        {
            viewFilter.IsVisible = false;
            // Passing false means DisplayData is not called, so cancelling just hides the panel
            // and sends no message.
            ResetChangesWithoutApply(false);
        }

        /// <summary>
        /// Revert Changes without clicking Apply
        /// </summary>
        /// <param name="dataChange"></param>
        public void ResetChangesWithoutApply(bool dataChange)
        {
            try
            {
                if (dataChange)
                {
                    DisplayData();
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while retrieving data with specified filter.");
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                // The subscription is keyed on this page and removed in OnDisappearing.
                // Subscribing here, rather than in the constructor, ties it to each time the page
                // appears.
                MessagingCenter.Subscribe<ClaimsViewModel>(this, "back button", (s) =>
                {
                    BackPressed();

                });

                //workaround to fix list view grouping issues
                itemList.SetValue(ListView.IsGroupingEnabledProperty, false);
                // DataTemplate.SetValue applies these values to each object the item template
                // creates.
                itemList.SetValue(ListView.HasUnevenRowsProperty, false);

                // Re-enables tapping a claim after returning from a detail page.
                _claimsItemClicked = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing Claims page.");
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<ClaimsViewModel>(this, "back button");
            base.OnDisappearing();
        }

        public override void BackPressed()
        {
            // The "terminate subscriptions" message goes out before the base back handling runs,
            // and the base result is discarded.
            MessagingCenter.Send(this, "terminate subscriptions");
            base.OnBackButtonPressed();
        }
    }
}
