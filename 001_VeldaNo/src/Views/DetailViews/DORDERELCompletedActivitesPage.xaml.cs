/*
 * Shows a caller-supplied collection of completed activities in a modal page bound to a view model
 * built from that collection. The constructor marks this page as current, sets the title, applies
 * brand gradient colors, closes the master-detail menu and binds the view model. Back presses pop
 * the modal, and the benefits and home commands also pop it, then swap the master-detail Detail
 * page.
 */
using System;
using System.Collections.ObjectModel;

using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.QuickAccess;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DORDERELCompletedActivitesPage : BaseContentPage
    {
        DORDERELCompletedActivitiesViewModel _viewModel;

        public DORDERELCompletedActivitesPage(ObservableCollection<CompletedActivities> completedActivities)
        {
            try
            {
                InitializeComponent();

                App._currentPage = typeof(DORDERELCompletedActivitesPage);
                PageTitle = StringHelper._dorderelPageTitle;
                // The view model must exist before the gradient colors are set, because those
                // colors are read from its Brand.
                _viewModel = new DORDERELCompletedActivitiesViewModel(this, completedActivities);

                // Android gets a start-to-end gradient, while other platforms get only the start
                // color as a solid background.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModel.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModel.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModel.Brand.Colors._gradientStartColor);
                }
                listDORDEREL.ItemTapped += ListDORDEREL_ItemTapped;

                MasterDetPage.MDPage.IsPresented = false;

                BindingContext = _viewModel;
            }
            catch (Exception ex)
            {
                // Setup failures are shown to the user rather than thrown, so the page can still
                // open partly initialized.
                ExceptionDisplay(ex, "Error occured while initializing dorderelCompletedActivities page.");
            }
        }

        private void ListDORDEREL_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection stops a tapped row from staying highlighted.
            listDORDEREL.SelectedItem = null;
        }

        public override void BackPressed()
        {
            Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true marks the back press as handled, so the platform's default back
            // navigation does not also run.
            return true;
        }
        public void BenefitsCommand()
        {
            try
            {
                this.Navigation.PopModalAsync();
                // The modal pop is started but not awaited before the Detail page is replaced.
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
                this.Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to Home page.");
            }
        }
    }
}
