/*
 * Builds the master-detail shell: it loads the XAML, hides the navigation bar, publishes itself
 * statically, and sets a menu page as Master and a dashboard as Detail.
 */
using VeldaNo.Helpers;
using VeldaNo.Views.DetailViews;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.MasterDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetPage : MasterDetailPage
    {
        /// <summary>
        /// Holds the most recently constructed instance, and stays null if InitializeComponent
        /// throws.
        /// </summary>
        public static MasterDetPage MDPage { get; set; }

        #region Constructors

        public MasterDetPage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                MDPage = this;
                Master = new MasterPage();
                Detail = new DashboardPage();
            }
            catch (Exception ex)
            {
                // Errors are passed to the helper and swallowed, so the page can end up without
                // Master or Detail.
                ExceptionHelper.GetExceptionMessage(ex, "Error occured in MasterDetail Constructor");
            }
        }
        #endregion
    }
}
