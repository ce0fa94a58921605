namespace VeldaNo.Views.DetailViews
{
    using VeldaNo.Views.MasterDetail;
    using VeldaNo.Views.QuickAccess;
    using ViewModels.DetailViews;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// common web view page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonWebViewPage : BaseContentPage
    {
        /// <summary>
        /// view model instance.
        /// </summary>
        private CommonWebViewViewModel _viewModelInstance;

        /// <summary>
        /// common url web view source
        /// </summary>
        private UrlWebViewSource _commonURL;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonWebViewPage"/> class.
        /// </summary>
        /// <param name="title">title.</param>
        /// <param name="url">url.</param>
        public CommonWebViewPage(string title, string url)
        {
            try
            {
                this.InitializeComponent();
                this._viewModelInstance = new CommonWebViewViewModel(this);
                this.PageTitle = title;
                App._currentPage = typeof(CommonWebViewPage);
                this._commonURL = new UrlWebViewSource { Url = url };
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
                // Closes the master menu so the web page is not shown with the menu still open.
                MasterDetPage.MDPage.IsPresented = false;
                this.BindingContext = this._viewModelInstance;
            }
            catch (System.Exception ex)
            {
                // A failure here leaves the page partly set up, so later members may find the view
                // model or source unset.
                this.ExceptionDisplay(ex, "Error occured while initializing Web View page.");
            }
        }

        /// <summary>
        /// on appearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Shown before the source is set so the bar is already up when loading starts;
            // WebView_Navigated hides it again.
            this.BusyBarVisibility = true;
            // Setting the source here rather than in the constructor reloads the page each time it
            // appears, so the busy bar and load happen together.
            this.webView.Source = this._commonURL;
        }

        /// <summary>
        /// back pressed.
        /// </summary>
        public override void BackPressed()
        {
            this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// back button pressed.
        /// </summary>
        /// <returns>result.</returns>
        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopModalAsync();
            // Returning true marks the hardware back press as handled, so only the modal pop runs
            // and the default back navigation does not.
            return true;
        }

        /// <summary>
        /// benefits command.
        /// </summary>
        public void BenefitsCommand()
        {
            try
            {
                // The modal is popped before the detail page is swapped, so the benefits page is
                // shown once this page is gone.
                this.Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
            }
            catch (System.Exception ex)
            {
                this.ExceptionDisplay(ex, "Error occured while navigating to benefits page.");
            }
        }

        /// <summary>
        /// home command.
        /// </summary>
        public void HomeCommand()
        {
            try
            {
                this.Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch (System.Exception ex)
            {
                this.ExceptionDisplay(ex, "Error occured while navigating to home page.");
            }
        }

        /// <summary>
        /// Web view navigated.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event arg.</param>
        private void WebView_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            // Navigated fires on success and on failure alike, so the bar is cleared even when the
            // page fails to load.
            this.BusyBarVisibility = false;
        }
    }
}
