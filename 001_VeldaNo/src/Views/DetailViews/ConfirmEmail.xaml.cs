/*
 * Shows an email-confirmation page that talks to ConfirmEmailViewModel only through
 * MessagingCenter messages. While visible, it reacts to "email sent" and "Display Error" with
 * alerts and to "user verified" by swapping in the main app page. When it disappears, it drops
 * those subscriptions and sends "terminate subscriptions". Its two buttons send "update email" and
 * "load data" with this page as sender.
 */
using System;
using VeldaNo.Helpers;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmEmail : BaseContentPage
    {
        public ConfirmEmail()
        {
            InitializeComponent();

            PageTitle = StringHelper._confirmEmailTitle;

            // set gradient colors
            if (Device.RuntimePlatform == Device.Android)
            {
                // Android gets a two-color gradient; every other platform gets a flat background
                // in the start color only.
                stackGradient.StartColor = Color.FromHex(Brand.Colors._gradientStartColor);
                stackGradient.EndColor = Color.FromHex(Brand.Colors._gradientEndColor);
            }
            else
            {
                stackGradient.BackgroundColor = Color.FromHex(Brand.Colors._gradientStartColor);
            }
        }

        protected override void OnAppearing()
        {
            // Unsubscribing before subscribing means that when OnAppearing runs again, no second
            // handler is registered, so one message still raises only one alert.
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel>(this, "email sent");
            MessagingCenter.Subscribe<ConfirmEmailViewModel>(this, "email sent", async (sender) =>
            {
                await DisplayAlert("Confirmation Sent","A confirmation email has been sent","Ok");
            });

            // Confirm email and dismiss this view.
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel>(this, "user verified");
            MessagingCenter.Subscribe<ConfirmEmailViewModel>(this, "user verified", (sender) =>
            {
                Dashboard();
            });

            // Display error.
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel, string[]>(this, "Display Error");
            MessagingCenter.Subscribe<ConfirmEmailViewModel, string[]>(this, "Display Error", async (sender, args) =>
            {
                await ErrorAlert(args);
            });
            
            base.OnAppearing();
        }

        public async System.Threading.Tasks.Task ErrorAlert(string[] args)
        {
            // Fewer than three entries falls back to a generic alert, so args[2] is never read out
            // of range; for example, {"Title","Msg"} shows "Something went wrong".
            if (args.Length < 3) await DisplayAlert("Error", "Something went wrong", "Ok");
            else
            {
                var title = args[0];
                var message = args[1];
                var cancel = args[2];

                await DisplayAlert(title, message, cancel);
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel>(this, "email sent");
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel>(this, "user verified");
            MessagingCenter.Unsubscribe<ConfirmEmailViewModel, string[]>(this, "Display Error");

            // Sent after the page's own unsubscribes, telling any listener that this page is
            // leaving.
            MessagingCenter.Send<ConfirmEmail>(this, "terminate subscriptions");
            base.OnDisappearing();
        }

        public void BtnUpdateEmail_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<ConfirmEmail>(this, "update email");
        }

        public void BtnVerified_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<ConfirmEmail>(this, "load data");
        }

        public void Dashboard()
        {
            // Replacing MainPage discards the current page hierarchy, this page included, rather
            // than pushing onto it.
            Application.Current.MainPage = new MasterDetPage();
        }
    }
}
