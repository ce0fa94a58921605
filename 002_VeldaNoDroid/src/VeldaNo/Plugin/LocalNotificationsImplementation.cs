/*
 * Shows a notification at once through NotificationManagerCompat, or schedules one for later. To
 * schedule, it serializes a LocalNotification to XML in an intent extra and sets an RTC wakeup
 * alarm that broadcasts to ScheduledAlarmHandler. The id serves both as the notification id and as
 * the PendingIntent request code, which is what ties a schedule to its Cancel. NotificationIconId
 * is read at each call, so it has to be set beforehand.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using AndroidX.Core.App;

namespace VeldaNo.Plugin
{
    /// <summary>
    /// Android side of LocalNotifications. A notification for later is handed to the AlarmManager,
    /// which delivers it to ScheduledAlarmHandler at its time.
    /// </summary>
    public class LocalNotificationsImplementation : INotifierService
    {
        public static int NotificationIconId { get; set; }

        public void Show(string title, string body, int id = 0)
        {
            // Uses the channel id "default". Auto-cancel dismisses the notification when it is
            // tapped.
            var builder = new NotificationCompat.Builder(Application.Context, "default")
                .SetContentTitle(title)
                .SetContentText(body)
                .SetSmallIcon(NotificationIconId)
                .SetAutoCancel(true);

            // Showing again with the same id replaces the notification already on screen.
            NotificationManagerCompat.From(Application.Context).Notify(id, builder.Build());
        }

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            var intent = CreateIntent(id);
            var localNotification = new LocalNotification
            {
                Title = title,
                Body = body,
                Id = id,
                IconId = NotificationIconId,
                NotifyTime = notifyTime
            };
            intent.PutExtra(ScheduledAlarmHandler.LocalNotificationKey, SerializeNotification(localNotification));

            // CancelCurrent drops any earlier pending intent for this request code, so scheduling
            // twice with one id keeps only the later one.
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, id, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
            // A DateTime of Local or Unspecified kind is taken as local time before it is
            // converted to Unix milliseconds.
            var triggerTime = new DateTimeOffset(notifyTime).ToUnixTimeMilliseconds();
            GetAlarmManager().Set(AlarmType.RtcWakeup, triggerTime, pendingIntent);
        }

        public void Cancel(int id)
        {
            // Rebuilds a pending intent with the same request code so the alarm can be removed. It
            // then also removes a notification that is already shown.
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, id, CreateIntent(id), PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
            GetAlarmManager().Cancel(pendingIntent);

            NotificationManagerCompat.From(Application.Context).Cancel(id);
        }

        private Intent CreateIntent(int id)
        {
            return new Intent(Application.Context, typeof(ScheduledAlarmHandler));
        }

        private AlarmManager GetAlarmManager()
        {
            return Application.Context.GetSystemService(Context.AlarmService) as AlarmManager;
        }

        /// <summary>
        /// The XML string is what goes into the intent extra under LocalNotificationKey.
        /// </summary>
        private string SerializeNotification(LocalNotification notification)
        {
            var xmlSerializer = new XmlSerializer(notification.GetType());
            using (var stringWriter = new StringWriter())
            {
                xmlSerializer.Serialize(stringWriter, notification);
                return stringWriter.ToString();
            }
        }
    }
}
