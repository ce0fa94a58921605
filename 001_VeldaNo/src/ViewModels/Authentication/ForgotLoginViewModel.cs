/*
 * Backs the forgot-login page: holds the current password, the new password and its confirmation
 * for binding, notifying on each set, and routes the header's back, benefits, home and search
 * buttons to the page's own handlers.
 */
using VeldaNo.Views.Authentication;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
    public class ForgotLoginViewModel : BaseViewModel
    {
        /// <summary>
        /// The page whose handlers the header commands call.
        /// </summary>
        ForgotLogin _viewInstance;

        string _currentPassword;
        string _password;
        string _confirmPassword;

        /// <summary>
        /// Stored as typed and announced by name; no comparison or check is made here.
        /// </summary>
        public string CurrentPassword
        {
            get
            {
                return _currentPassword;
            }
            set
            {
                _currentPassword = value;
                OnPropertyChanged("CurrentPassword");
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Keeps the page before wiring the commands that call into it.
        /// </summary>
        public ForgotLoginViewModel(ForgotLogin forgotLoginPage)
        {
            _viewInstance = forgotLoginPage;
            SetTemplateDefaults();
        }

        private void SetTemplateDefaults()
        {
            // Hides the menu button and shows back, as on the other sign-in pages.
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            // The page is modal over the settings page; each button lets the page pop itself first.
            BackButtonCommand = new Command(() => _viewInstance.BackPressed());
            BenefitsCommand = new Command(() => _viewInstance.BenefitsCommand());
            HomeCommand = new Command(() => _viewInstance.HomeCommand());
            SearchCommand = new Command(() => _viewInstance.SearchCommand());
        }
    }
}
