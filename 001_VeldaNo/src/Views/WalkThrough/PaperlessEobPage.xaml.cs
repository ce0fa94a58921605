/*
 * Shows a page without a navigation bar whose done button replaces the application's root page.
 * Users whose email is not yet verified go to email confirmation, and everyone else goes to the
 * master-detail page.
 */
using System;
using VeldaNo.Helpers;
using VeldaNo.Plugin;
using VeldaNo.Resx;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.WalkThrough
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaperlessEobPage : BaseContentPage
    {
        public PaperlessEobPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void BtnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Setting MainPage replaces the whole root rather than pushing a page, so the back
                // button cannot return to this page.
                if (!SettingsManager.UserVerifiedEmail)
                    Xamarin.Forms.Application.Current.MainPage = new ConfirmEmail();
                else
                    Xamarin.Forms.Application.Current.MainPage = new MasterDetPage();

            }
            catch (Exception ex)
            {
                // If building the target page throws, MainPage is never assigned and the user
                // stays on this page.
                ExceptionHelper.GetExceptionMessage(ex, $"Error occured while navigating to MasterDetail page");
            }
        }
    }
}
