/*
 * Shows one claim's details and lets the user open its EOB document. The constructor passes the
 * selected claim out through a "load data" MessagingCenter message. While the page is visible it
 * listens for ClaimDetailsViewModel messages for the back, benefits, home and search buttons, for
 * opening an EOB and for showing errors, and it drops those subscriptions when it is hidden.
 * Tapping EOB checks the storage permission, shows the busy bar and sends "download EOB". A "view
 * EOB" reply opens the document and clears the busy bar; a "Display Error" reply also clears it.
 * The quick-access handlers close any modal and swap the master-detail Detail page.
 */
using System;
using VeldaNo.Components;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using VeldaNo.Helpers;
using VeldaNo.Views.MasterDetail;
using Xamarin.Essentials;
using VeldaNo.Views.QuickAccess;
using VeldaNo.Services;
using VeldaNo.CustomControls;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimsDetailsPage : BaseContentPage
    {
        public event EventHandler ReadServiceEnabledEvent;
        public event EventHandler WriteServiceEnabledEvent;

        /// <summary>
        /// selectedItem may be null; the page never reads it and only forwards it in the "load
        /// data" message.
        /// </summary>
        public ClaimsDetailsPage(ClaimsModel selectedItem = null)
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(ClaimsDetailsPage);
                PageTitle = StringHelper._claimsDetailsPageTitle;
                // MessagingCenter delivers this message synchronously from the constructor, so
                // only subscribers already registered for ClaimsDetailsPage messages get the
                // claim; this page's own subscriptions start later, in OnAppearing.
                MessagingCenter.Send<ClaimsDetailsPage, ClaimsModel>(this, "load data", selectedItem);
                ReadServiceEnabledEvent += ClaimsDetailsPage_ReadServiceEnabledEvent;
                WriteServiceEnabledEvent += ClaimsDetailsPage_WriteServiceEnabledEvent;

                NavigationPage.SetHasNavigationBar(this, false);
                // Closes the master-detail flyout so the new page is not shown behind it.
                MasterDetPage.MDPage.IsPresented = false;
                // Android draws a gradient between the two brand colours, while other platforms
                // get a flat background in the start colour only.
                if (Device.RuntimePlatform == Device.Android)
                {
                    stackGradient.StartColor = Color.FromHex(Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(Brand.Colors._gradientStartColor);
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup, including InitializeComponent, is reported here rather
                // than thrown out of the constructor, so the page can be left partly set up.
                ExceptionDisplay(ex, "Error occured while initializing claimdetails page.");
            }

        }

        #region Events

        /// <summary>
        /// Enables or disables the EOB button when the write service state is reported.
        /// </summary>
        /// <param name="sender">Whether the write service is enabled.</param>
        /// <param name="e">Event arguments.</param>
        private void ClaimsDetailsPage_WriteServiceEnabledEvent(object sender, EventArgs e)
        {
            try
            {
                // The raiser passes the enabled flag as the sender; a sender that is not a boxed
                // bool throws InvalidCastException, which the catch reports.
                bool isEnabled = (bool)sender;

                btnEOB.IsEnabled = isEnabled;

                // The alert appears only when the service is disabled; enabling changes the button
                // silently.
                if (isEnabled == false)
                {
                    DisplayAlert(Brand._appName, "Cannot Download EOB", StringHelper._ok);
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in write service delegate callback");
            }
        }

        /// <summary>
        /// Runs on a "Display Error" message and clears the busy bar that EOB_Clicked turned on, so
        /// an error does not leave it spinning.
        /// </summary>
        private void DisplayError(string message)
        {
            BusyBarVisibility = false;
            DisplayAlert(Brand._appName, message, StringHelper._ok);
        }

        /// <summary>
        /// Enables or disables the EOB button when the read service state is reported.
        /// </summary>
        /// <param name="sender">Whether the read service is enabled.</param>
        /// <param name="e">Event arguments.</param>
        private void ClaimsDetailsPage_ReadServiceEnabledEvent(object sender, EventArgs e)
        {
            try
            {
                // Both event handlers set the same btnEOB, so whichever event fires last decides
                // whether the button is enabled.
                bool isEnabled = (bool)sender;

                btnEOB.IsEnabled = isEnabled;

                if (isEnabled == false)
                {
                    DisplayAlert(Brand._appName, "Cannot View EOB", StringHelper._ok);
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in read service delegate callback");
            }
        }
        #endregion

        #region Android Buttons

        /// <summary>
        /// Pops the modal stack on back pressed if modal stack is present.
        /// </summary>
        public override void BackPressed()
        {
            // Back only works when a modal such as PDFPage is open; otherwise the page stays put
            // and the user is pointed to the home button.
            if (Navigation.ModalStack.Count > 0)
            {
                Navigation.PopModalAsync();
            }
            else
                DisplayAlert(Brand._appName, "Cannot Navigate Back, please use home button", StringHelper._ok);
        }

        #endregion

        #region Download Commands 
        private async void ViewEob(EobDownloadModel model)
        {
            try
            {
                // On Android, EobData is opened as an address in the system browser; elsewhere it
                // is passed with EobTitle to a modal PDFPage, with an empty third argument.
                if (Device.RuntimePlatform == Device.Android)
                    await Browser.OpenAsync(model.EobData, BrowserLaunchMode.SystemPreferred);
                else
                    await Navigation.PushModalAsync(new PDFPage(model.EobData, model.EobTitle, ""));
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while opening the EOB.");
            }
            // Cleared once the open or push has been awaited, or has failed.
            BusyBarVisibility = false;
        }
        #endregion


        #region ButtonClicked

        private async void EOB_Clicked(object sender, EventArgs e)
        {
            // Without storage permission, no busy bar is shown and no download message is sent.
            if(StorageService.StorageEnabled == false)
            {
                //if there is no storage service, the app will fail to save the file so we display an alert to set permissions.

                await DisplayAlert(Brand._appName, "To view EOBs and Documents please enable local storage permissions.", StringHelper._ok).ContinueWith((i) =>
                {
                    StorageService.RequestStorageServicesPermissions();
                });
                
            }
            else
            {
                // The busy bar goes on before the message is sent; ViewEob or DisplayError clears
                // it later.
                BusyBarVisibility = true;
                MessagingCenter.Send(this, "download EOB");
            }
        }

        #endregion 

        #region OVERRIDES
        protected override void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing keeps one set of handlers
            // active only while the page is on screen, even across repeated appearances.
            MessagingCenter.Subscribe<ClaimDetailsViewModel>(this, "back button", (s) =>
            {
                BackPressed();
            });
            MessagingCenter.Subscribe<ClaimDetailsViewModel>(this, "benefits button", (s) =>
            {
                BenefitsCommand();
            });
            MessagingCenter.Subscribe<ClaimDetailsViewModel>(this, "home button", (s) =>
            {
                HomeCommand();
            });
            MessagingCenter.Subscribe<ClaimDetailsViewModel>(this, "search button", (s) =>
            {
                SearchCommand();
            });
            // The payload carries the document data and title that ViewEob opens.
            MessagingCenter.Subscribe<ClaimDetailsViewModel, EobDownloadModel>(this, "view EOB", (s,v) => ViewEob(v));            
            MessagingCenter.Subscribe<ClaimDetailsViewModel, string>(this, "Display Error", (s, v) => DisplayError(v));

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // "terminate subscriptions" is sent before this page removes its own handlers.
            MessagingCenter.Send(this, "terminate subscriptions");
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel>(this, "back button");               
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel>(this, "benefits button");
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel>(this, "home button");
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel>(this, "search button");                
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel, EobDownloadModel>(this, "view EOB");           
            MessagingCenter.Unsubscribe<ClaimDetailsViewModel, string>(this, "Display Error");
            base.OnDisappearing();
        }

        #endregion

        #region QUICKACCESS

        public void BenefitsCommand()
        {
            try
            {
                // PopModalAsync is started without being awaited, so the Detail swap happens at
                // once, and the catch sees only exceptions thrown synchronously.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to Benefits page.");
            }
        }

        public void HomeCommand()
        {
            try
            {
                // Follows the same order as BenefitsCommand: first close any modal, then make the
                // dashboard the Detail page.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to Home page.");
            }
        }

        public void SearchCommand()
        {
            try
            {
                // Follows the same pop-then-replace order, this time with the search page.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new SearchPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to Search page.");
            }
        }

        #endregion

        /// <summary>
        /// Uses the same pop-then-replace pattern as the quick-access commands, with the customer
        /// service page as the new Detail.
        /// </summary>
        private void CustomerService_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new CustomerServicePage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to customer service page.");
            }
        }
    }
}
