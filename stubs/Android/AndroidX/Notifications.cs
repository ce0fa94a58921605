// Stands in for AndroidX.Core.App (Xamarin.AndroidX.Core): notifications, shown on the device's screen as events.
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace AndroidX.Core.App
{
    public class Notification
    {
        internal string Title { get; set; }
        internal string Text { get; set; }
    }

    public static class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            /// <summary>
            /// The icon is ignored; Android rejects a notification posted without a small icon,
            /// which this stub never does.
            /// </summary>
            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Notification Build()
            {
                return _notification;
            }
        }
    }

    public class NotificationManagerCompat
    {
        private NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        public bool AreNotificationsEnabled()
        {
            return AndroidDevice.NotificationsEnabled;
        }

        public void Notify(int id, Notification notification)
        {
            // Logged even when notifications are off, where Android shows nothing.
            AndroidDevice.Log("notification " + id + " \"" + notification.Title + "\": " + notification.Text);
        }

        public void Cancel(int id)
        {
            AndroidDevice.Log("notification " + id + " cancelled");
        }
    }
}
