/*
 * Turns a fired alarm broadcast into a visible notification. The alarm intent carries a
 * LocalNotification serialized as XML under LocalNotificationKey; OnReceive deserializes it and
 * shows it through LocalNotifications.Current, which MainActivity.OnCreate assigns.
 */
using System;
using Android.Content;
using System.IO;
using System.Xml.Serialization;

namespace VeldaNo.Plugin
{
    /// <summary>
    /// Public properties with setters and the implicit parameterless constructor let XmlSerializer
    /// rebuild it; only Title, Body and Id reach Show.
    /// </summary>
    public class LocalNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }

        public int Id { get; set; }

        public int IconId { get; set; }

        public DateTime NotifyTime { get; set; }
    }

    [BroadcastReceiver(Enabled = true, Label = "Local Notifications Plugin Broadcast Receiver")]
    public class ScheduledAlarmHandler : BroadcastReceiver
    {
        public const string LocalNotificationKey = "LocalNotification";

        public override void OnReceive(Context context, Intent intent)
        {
            // This is where you build the notification using the data stored in the itent when `Show()` is called.
            string xmlNotification = intent.GetStringExtra(LocalNotificationKey);

            LocalNotification notification = DeserializeNotification(xmlNotification);

            LocalNotifications.Current.Show(notification.Title, notification.Body, notification.Id);
        }

        private LocalNotification DeserializeNotification(string notificationString)
        {
            var xmlSerializer = new XmlSerializer(typeof(LocalNotification));
            using (StringReader reader = new StringReader(notificationString))
            {
                // A missing extra gives a null string, which makes the StringReader constructor
                // throw.
                return (LocalNotification)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
