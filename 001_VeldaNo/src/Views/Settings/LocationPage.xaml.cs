/*
 * Sets up a page whose binding context is a LocationViewModel given this page, hides its
 * navigation bar, and opens PaperlessEobPage modally when the next button is clicked.
 */
using System;
using System.Runtime.ExceptionServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VeldaNo.ViewModels.Settings;
using VeldaNo.Views.WalkThrough;
using VeldaNo.Helpers;
using VeldaNo.Resx;

namespace VeldaNo.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        LocationViewModel _viewModelInstance;

        public LocationPage()
        {
            try
            {
                InitializeComponent();

                _viewModelInstance = new LocationViewModel(this);
                BindingContext = _viewModelInstance;

                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
                // Setup errors are handed to ExceptionHelper rather than thrown, so the page can
                // still be shown without a binding context.
                ExceptionHelper.GetExceptionMessage(ex, $"Error occured in Location constructor.");
            }
        }

        public void BtnNext_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, so this handler returns before the modal page appears.
            Navigation.PushModalAsync(new PaperlessEobPage());
        }
    }
}
