/*
 * A Xamarin.Forms settings page that hides its navigation bar, binds to a notification view model
 * built with the page itself, and opens the location page modally from its next button.
 */
using VeldaNo.Helpers;
using VeldaNo.ViewModels.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        private NotificationViewModel _viewModelInstance;

        public NotificationPage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                _viewModelInstance = new NotificationViewModel(this);
                BindingContext = _viewModelInstance;
            }
            catch (Exception ex)
            {
                // Construction errors are passed to ExceptionHelper instead of thrown, so the page
                // is still created if setup fails partway.
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while initializing notification page.");
            }
        }

        public void BtnNext_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the modal page is shown.
            Navigation.PushModalAsync(new LocationPage());
        }
    }
}
