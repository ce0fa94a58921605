/*
 * Shows benefit details for one header item in a page that leaves by popping the modal stack. The
 * constructor builds a view model to read brand colours, styles the header, hides the navigation
 * bar and binds to a second view model built from the same item. The on-screen back button and the
 * hardware back button both pop the modal. The benefits, home and search commands pop the modal
 * and then swap the master-detail Detail page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBenefitMembersDetailPage : BaseContentPage
    {
        public MyBenefitMembersDetailPage(Models.BenefitsHeaderModel item)
        {
            InitializeComponent();
            // Records this page's type in the app-wide current-page field as soon as it is
            // constructed.
            App._currentPage = typeof( MyBenefitMembersDetailPage);
            PageTitle = Helpers.StringHelper._myBenefitsPageTitle;

            var viewMod = new ViewModels.QuickAccess.MyBenefitDetailsViewModel(this, item);
            // On Android the header gets a start-to-end gradient; on other platforms it only gets
            // a solid fill of the start colour.
            if (Device.RuntimePlatform == Device.Android)
            {
                stackGradient.StartColor = Color.FromHex(viewMod.Brand.Colors._gradientStartColor);
                stackGradient.EndColor = Color.FromHex(viewMod.Brand.Colors._gradientEndColor);
            }
            else
            {
                stackGradient.BackgroundColor = Color.FromHex(viewMod.Brand.Colors._gradientStartColor);
            }

            NavigationPage.SetHasNavigationBar(this, false);
            // The bound view model is a new instance, separate from the one read above for the
            // colours.
            BindingContext = new ViewModels.QuickAccess.MyBenefitDetailsViewModel(this, item);
        }

        public void BtnMember_Clicked(object sender, EventArgs e)
        {
            try
            {
                BackPressed();
            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, "Error occured while navigating back from benefit details page.");
            }
        }

        public override void BackPressed()
        {
            Navigation.PopModalAsync();
        }
        
        /// <summary>
        /// Returning true stops the platform's default back handling, so the only effect is the
        /// modal pop.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            return true;
        }

        public void BenefitsCommand()
        {
            try
            {
                // The pop is started without being awaited, so the Detail replacement below runs
                // straight after it starts.
                Navigation.PopModalAsync();
                Views.MasterDetail.MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, "Error occured while navigating to benefits page.");
            }
        }

        public void HomeCommand()
        {
            try
            {
                Navigation.PopModalAsync();
                Views.MasterDetail.MasterDetPage.MDPage.Detail = new Views.DetailViews.DashboardPage();
            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, "Error occured while navigating to home page.");
            }
        }

        public void SearchCommand()
        {
            try
            {
                Navigation.PopModalAsync();
                Views.MasterDetail.MasterDetPage.MDPage.Detail = new SearchPage();
            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, "Error occured while navigating to search page.");
            }
        }
    }
}
