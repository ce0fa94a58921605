/*
 * Wires the back, benefits and home commands, set when the model is built, to the page instance
 * passed to the constructor; each command only calls the matching method on that page, which the
 * model keeps for its lifetime.
 */
using VeldaNo.Helpers;
using VeldaNo.Views.DetailViews;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class CommonWebViewViewModel : BaseViewModel
    {
        CommonWebViewPage _viewInstance; 

        public CommonWebViewViewModel(CommonWebViewPage commonWebViewPage)
        {
            _viewInstance = commonWebViewPage;
            SetTemplateDefaults();
        }

        private void SetTemplateDefaults()
        {

            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                _viewInstance.BackPressed();

            });
            BenefitsCommand = new Command(() =>
            {
                _viewInstance.BenefitsCommand();

            });
            HomeCommand = new Command(() =>
            {
               _viewInstance.HomeCommand();

            });
        }
    }
}
