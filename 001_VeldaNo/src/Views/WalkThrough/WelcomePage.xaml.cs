/*
 * Sets up the walkthrough's welcome screen: it builds the XAML UI, hides the navigation bar and
 * binds a new BaseViewModel, and a button handler opens NotificationPage modally. Errors in either
 * step go to ExceptionHelper with a message instead of propagating.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VeldaNo.Helpers;
using VeldaNo.ViewModels;
using VeldaNo.CustomControls;
using VeldaNo.Resx;
using VeldaNo.Views.Settings;
using VeldaNo.Models;

namespace VeldaNo.Views.WalkThrough
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor; stays null if anything before its assignment throws.
        /// </summary>
        BaseViewModel _viewModelInstance;

        public WelcomePage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                _viewModelInstance = new BaseViewModel();

                BindingContext = _viewModelInstance;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the page is still created even if its UI
                // failed to load.
                Helpers.ExceptionHelper.GetExceptionMessage(ex, "Error occured while initializing welcome page.");
            }
        }

        public void OnNextPageButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Shown modally, on top of the current navigation stack.
                Navigation.PushModalAsync(new NotificationPage());
            }
            catch (Exception ex)
            {
                Helpers.ExceptionHelper.GetExceptionMessage(ex, "Error occured while navigating to walkthrough page.");
            }
        }
    }
}
