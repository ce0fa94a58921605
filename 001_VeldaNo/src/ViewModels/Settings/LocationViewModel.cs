/*
 * Holds the LocationPage it was built for; all bindable location state comes from the inherited
 * BaseViewModel.
 */
using VeldaNo.Services;
using VeldaNo.Views.Settings;

namespace VeldaNo.ViewModels.Settings {
    class LocationViewModel : BaseViewModel {
        private LocationPage _viewInstance;
        public LocationViewModel(LocationPage locationPage) {
            _viewInstance = locationPage;
        }
    }
}
