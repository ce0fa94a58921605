/*
 * Lets the user change their email address on a modal page. The entry is checked locally, then a
 * message asks the view model to save, and the view model's bool reply triggers a confirmation
 * alert. The benefits, home and back buttons reach the page as view-model messages that are only
 * subscribed while the page is visible. Each way out of the page unsubscribes the save-result
 * message, sends "terminate subscriptions" and pops the modal.
 */
using System;
using System.Net.Mail;
using VeldaNo.Helpers;
using VeldaNo.Resx;
using VeldaNo.ViewModels.Authentication;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.QuickAccess;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageEmail : BaseContentPage
    {
        public ManageEmail()
        {
            InitializeComponent();
            PageTitle = StringHelper._manageEmailTitle;

            // Android gets a two-colour gradient from the brand colours. Other platforms only get
            // the start colour as a solid background.
            if (Device.RuntimePlatform == "Android")
            {
                stackGradient.StartColor = Color.FromHex(Brand.Colors._gradientStartColor);
                stackGradient.EndColor = Color.FromHex(Brand.Colors._gradientEndColor);
            }
            else
            {
                stackGradient.BackgroundColor = Color.FromHex(Brand.Colors._gradientStartColor);
            }

            // Subscribed once per page instance, not in OnAppearing, so the save result is still
            // received if the page disappears meanwhile. It is removed after the confirmation
            // alert in UpdateComplete, or when the page is closed without saving.
            MessagingCenter.Subscribe<ManageEmailViewModel, bool>(this, "update profile complete", async (sender, arg) =>
            {
                await UpdateComplete(arg);
            });
        }


        /// <summary>
        /// These three subscriptions pair with the unsubscribes in OnDisappearing, so the
        /// navigation buttons only act while the page is on screen.
        /// </summary>
        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<ManageEmailViewModel>(this, "benefits button", (s) =>
            {
                BenefitsCommand();
            });

            MessagingCenter.Subscribe<ManageEmailViewModel>(this, "home button", (s) =>
            {
                HomeCommand();
            });

            MessagingCenter.Subscribe<ManageEmailViewModel>(this, "back button", (s) =>
            {
                this.BackPressed();
            });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<ManageEmailViewModel>(this, "benefits button");
            MessagingCenter.Unsubscribe<ManageEmailViewModel>(this, "home button");
            MessagingCenter.Unsubscribe<ManageEmailViewModel>(this, "back button");
            base.OnDisappearing();
        }

        /// <summary>
        /// The bool comes from the view model's "update profile complete" message and chooses the
        /// alert text. The alert is awaited before the unsubscribe and pop, so the user reads it
        /// before the page closes.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateComplete(bool verificationSent)
        {
            var verificationString = verificationSent ? "We have sent you a verification email, please follow the instructions inside" : "Your changes have been saved";
            // The UI work is queued to the main thread, because the message may arrive on another
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DisplayAlert("Thanks for updating your profile!", verificationString, "Ok");
                MessagingCenter.Unsubscribe<ManageEmailViewModel, bool>(this, "update profile complete");
                MessagingCenter.Send<ManageEmail>(this, "terminate subscriptions");
                await Navigation.PopModalAsync();
            });
        }

        /// <summary>
        /// The button is disabled at once so a second tap cannot send a second save request. It is
        /// re-enabled only when the address is rejected; after a valid send it stays disabled until
        /// the page closes.
        /// </summary>
        async void BtnUpdateProfile_Clicked(object sender, EventArgs e)
        {
            btnUpdateProfile.IsEnabled = false;

            bool vaildEmailAddress = IsValidEmail(entryEmail.Text);

            if (vaildEmailAddress == true)
            {
                noEmail.IsVisible = false;
                MessagingCenter.Send<ManageEmail>(this, "update profile");
            }
            else
            {
                btnUpdateProfile.IsEnabled = true;
                noEmail.IsVisible = true;
            }
        }


        public bool IsValidEmail(string email)
        {
            try
            {
                new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Navigation waits for the user to confirm that unsaved changes may be lost. On "No"
        /// nothing changes and the modal stays open.
        /// </summary>
        public void BenefitsCommand()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool res = await DisplayAlert("Navigation Alert", "Your changes may not be saved. Continue?", "Yes", "No");
                    if (res == true)
                    {
                        MessagingCenter.Unsubscribe<ManageEmailViewModel, bool>(this, "update profile complete");
                        MessagingCenter.Send<ManageEmail>(this, "terminate subscriptions");
                        await Navigation.PopModalAsync();
                        // The master-detail page's detail is swapped only after the modal is
                        // popped, so the benefits page shows once the modal is gone.
                        MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
                    }
                });
            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, message: "Error occured while navigating to Benefits page.");
            }
        }

        /// <summary>
        /// Follows the same confirm, clean up, pop and swap sequence as BenefitsCommand, but shows
        /// the dashboard.
        /// </summary>
        public void HomeCommand()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool res = await DisplayAlert("Navigation Alert", "Your changes may not be saved. Continue?", "Yes", "No");
                    if (res == true)
                    {
                        MessagingCenter.Unsubscribe<ManageEmailViewModel, bool>(this, "update profile complete");
                        MessagingCenter.Send<ManageEmail>(this, "terminate subscriptions");
                        await Navigation.PopModalAsync();
                        MasterDetPage.MDPage.Detail = new DashboardPage();
                    }
                });

            }
            catch (Exception exc)
            {
                ExceptionDisplay(exc, message: "Error occured while navigating to Home page.");
            }

        }

        /// <summary>
        /// PopModalAsync is not awaited here. The pop is started and the method returns at once.
        /// </summary>
        public override void BackPressed()
        {
            MessagingCenter.Unsubscribe<ManageEmailViewModel, bool>(this, "update profile complete");
            MessagingCenter.Send<ManageEmail>(this, "terminate subscriptions");
            // Cleanup runs first, so later save results or "terminate subscriptions" handlers see
            // the page as already left.
            Navigation.PopModalAsync();
        }
    }
}
