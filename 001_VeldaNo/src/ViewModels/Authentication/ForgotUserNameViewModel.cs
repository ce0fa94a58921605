/*
 * Backs the forgot-username page: holds the bound email, notifying on each set, and makes back
 * replace the whole main page with a new login page.
 */
using VeldaNo.Views.Authentication;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
    public class ForgotUserNameViewModel : BaseViewModel
    {
        ForgotUserNamePage _viewInstance;

        string _email;

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        public ForgotUserNameViewModel(ForgotUserNamePage forgotUserNamePage)
        {
            _viewInstance = forgotUserNamePage;
            SetTemplateDefaults();
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            // Swapping MainPage discards this page instead of popping it, so the login page starts
            // fresh.
            BackButtonCommand = new Command(() => Application.Current.MainPage = new LoginPage());
        }
    }
}
