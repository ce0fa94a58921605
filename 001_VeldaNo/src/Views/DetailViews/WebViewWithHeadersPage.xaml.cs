/*
 * Shows a web page in a Xam.Plugin.WebView control and sends the stored access token as a bearer
 * Authorization header. The constructor stores the url in the view model, hides the navigation
 * bar, closes the master menu, sets up the headers and subscribes to the navigation events. The
 * page is loaded only in OnAppearing, which assigns the stored url as the source. Back presses pop
 * this modal page, and the benefits and home commands pop it and replace the master-detail page's
 * detail.
 */
#pragma warning disable XDT001 // XamlDesignTimeMemberDoesNotExistOnDataContext
using VeldaNo.Helpers;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.QuickAccess;
using Newtonsoft.Json;
using System;
using System.Net;
using Xam.Plugin.WebView.Abstractions;
using Xam.Plugin.WebView.Abstractions.Delegates;
using Xam.Plugin.WebView.Abstractions.Enumerations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewWithHeadersPage : BaseContentPage
    {
        AuthWebViewViewModel _viewModelInstance;

        public WebViewWithHeadersPage(string title, string url)
        {
            InitializeComponent();
            WebContent.ContentType = WebViewContentType.Internet;

            _viewModelInstance = new AuthWebViewViewModel(this);

            PageTitle = title;
            App._currentPage = typeof(WebViewWithHeadersPage);

            // PageTitle and App._currentPage are set before this check, so when the constructor
            // throws on a null or empty url, App._currentPage already names this page type.
            if (string.IsNullOrEmpty(url))
                throw new Exception("Unable to find the requested page");

            //Handles the url
            _viewModelInstance.Url = url;

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // Closes the master-detail menu so the web content is not covered while it opens.
            MasterDetPage.MDPage.IsPresented = false;
            BindingContext = _viewModelInstance;

            //Headers
            if (!FormsWebView.GlobalRegisteredHeaders.ContainsKey("default-Global"))
                FormsWebView.GlobalRegisteredHeaders.Add("default-Global", "default");

            // Global headers are static and shared by every FormsWebView, whatever host it loads,
            // so the token goes in this view's local headers only and no older token is kept here.
            FormsWebView.GlobalRegisteredHeaders.Remove("Authorization");

            // The ContainsKey guards keep Add from running twice for a key that is already
            // registered.
            if (!WebContent.LocalRegisteredHeaders.ContainsKey("default-Global"))
                WebContent.LocalRegisteredHeaders.Add("default-Global", "default");

            // The Properties indexer is evaluated only when no Authorization header exists yet,
            // and it needs "Access_Token" to be present; a stored token of abc gives the header
            // value "Bearer abc".
            if (!WebContent.LocalRegisteredHeaders.ContainsKey("Authorization"))
                WebContent.LocalRegisteredHeaders.Add("Authorization", "Bearer " + Application.Current.Properties["Access_Token"].ToString());

            WebContent.OnNavigationStarted += WebContent_OnNavigationStarted;
            WebContent.OnContentLoaded += WebContent_OnContentLoaded;
            WebContent.OnNavigationCompleted += WebContent_OnNavigationCompleted;
            WebContent.OnNavigationError += WebContent_OnNavigationError;
        }

        #region Nav Events
        private void WebContent_OnNavigationError(object sender, int e)
        {
        }

        private void WebContent_OnContentLoaded(object sender, EventArgs e)
        {
        }

        private void WebContent_OnNavigationStarted(object sender, DecisionHandlerDelegate e)
        {
        }

        private void WebContent_OnNavigationCompleted(object sender, string e)
        {
        }

        #endregion
        protected override void OnAppearing()
        {
            base.OnAppearing();
            BusyBarVisibility = false;
            // Assigning the source here means the url is loaded again each time the page
            // reappears.
            WebContent.Source = _viewModelInstance.Url;
        }

        public override void BackPressed()
        {
            Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true marks the back press as handled, so the platform's default back
            // navigation does not run as well.
            return true;
        }

        public void BenefitsCommand()
        {
            try
            {
                Navigation.PopModalAsync();
                // The new benefits page replaces the detail of the shared master-detail page.
                MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to benefits page.");
            }

        }

        public void HomeCommand()
        {
            try
            {
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to home page.");
            }
        }
    }
}
