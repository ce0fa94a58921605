/*
 * Shows local notifications when a user setting stored in application properties is on. Turning
 * the setting on also prompts the user to open device settings if the OS has notifications blocked
 * for the app.
 */
using VeldaNo.Interfaces;
using VeldaNo.Plugin;
using System;
using Xamarin.Forms;

namespace VeldaNo.Services
{
    public static class NotificationService
    {
        private static INotifierService notification = LocalNotifications.Current;

        public static bool NotificationEnabled
        {
            get
            {
                if (Application.Current.Properties.ContainsKey("Notification"))
                    return (bool)Application.Current.Properties["Notification"];
                // A missing key stores false; with false, AddApplicationProperty shows no prompt.
                AddApplicationProperty(false);
                return false;
            }
            set { AddApplicationProperty(value); }
        }

        public static void SendNotification(string title, string message)
        {
            if (NotificationEnabled)
            {
                // Each call passes id 0 to the notifier.
                notification.Show(title, message, 0);
            }
        }

        /// <summary>
        /// The flag is saved before the alert, and because this is async void the setter returns
        /// before the user answers.
        /// </summary>
        private static  async void AddApplicationProperty(bool value)
        {
            Application.Current.Properties["Notification"] = value;
            if (value && !DependencyService.Get<IService>().AreNotificationsEnabled())             {
                bool result = await Application.Current.MainPage.DisplayAlert("Alert", "Notifications for this App is disabled click on continue to open app notification settings page.", "Continue", "Cancel");
                    if (result)
                    {
                        DependencyService.Get<IService>().OpenDeviceSettings(); 
                    }
            }
        }
    }
}
