/*
 * Gives the page that shows a web view with headers a bindable Url, and wires the shared back,
 * benefits and home commands to the page's own handlers. Setting Url raises PropertyChanged so a
 * binding on the page sees the new address.
 */
using Xamarin.Forms;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;

namespace VeldaNo.ViewModels.DetailViews
{
    public class AuthWebViewViewModel : BaseViewModel
    {
        private WebViewWithHeadersPage _viewInstance;
        private string _url;

        public string Url
        {
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
            get { return this._url; }
        }

        public AuthWebViewViewModel(WebViewWithHeadersPage authWebViewPage)
        {
            this._viewInstance = authWebViewPage;

            SetTemplateDefaults();
        }

        /// <summary>
        /// All three commands only forward to the page; no navigation logic lives here.
        /// </summary>
        private void SetTemplateDefaults()
        {
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                this._viewInstance.BackPressed();
            });
            BenefitsCommand = new Command(() =>
            {
                this._viewInstance.BenefitsCommand();
            });
            HomeCommand = new Command(() =>
            {
                this._viewInstance.HomeCommand();
            });
        }
    }
}
