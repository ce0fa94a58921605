/*
 * Exposes a Notification flag for NotificationPage, seeded once from NotificationService when
 * constructed; setting it later updates only the local field and raises PropertyChanged.
 */
using VeldaNo.Services;
using VeldaNo.Views.Settings;
using Plugin.Settings;

namespace VeldaNo.ViewModels.Settings {
    class NotificationViewModel : BaseViewModel {
        private NotificationPage _viewInstance;
        
        bool _notification;
        public bool Notification {
            get { return _notification; }
            set { _notification = value; OnPropertyChanged(nameof(Notification)); }
        }

        public NotificationViewModel(NotificationPage notificationPage) {
            _viewInstance = notificationPage;

            // Assigns the field directly, so no PropertyChanged is raised during construction.
            _notification = NotificationService.NotificationEnabled;
        }
    }
}
