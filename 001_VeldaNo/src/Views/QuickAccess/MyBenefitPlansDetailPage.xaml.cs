/*
 * A modal page that shows one plan's type, with a plain BaseViewModel supplying only the back
 * button. Both the template back button and the hardware back button pop the modal instead of the
 * navigation stack.
 */
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    /// <summary>
    /// A plan opened modally from the benefits page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBenefitPlansDetailPage : BaseContentPage
    {
        public MyBenefitPlansDetailPage(BenefitsPlanModel plan)
        {
            InitializeComponent();
            PageTitle = StringHelper._myBenefitsPageTitle;
            NavigationPage.SetHasNavigationBar(this, false);
            // plan is dereferenced without a check, and its PlanType is copied once.
            lblPlanType.Text = plan.PlanType;
            BindingContext = new BaseViewModel
            {
                BackButtonVisibility = true,
                BackButtonCommand = new Command(BackPressed)
            };
        }

        public override void BackPressed()
        {
            Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true stops the default back handling after the modal is popped.
            return true;
        }
    }
}
