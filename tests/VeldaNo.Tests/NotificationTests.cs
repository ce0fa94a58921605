/*
 * Checks both ways a notification reaches the device. NotificationService shows one at once, and
 * LocalNotifications given a time shows it once that time has passed. Both calls run through
 * UiThread.Invoke after notifications are switched on in the walkthrough.
 */
using System;
using System.Linq;
using VeldaNo.Plugin;
using VeldaNo.Services;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    public class NotificationTests
    {
        private static string[] Notifications(AppDriver app)
        {
            return app.Events.Where(e => e.StartsWith("notification ")).ToArray();
        }

        // At once through the app's notification service, at a set time through the alarm and ScheduledAlarmHandler.
        [Fact]
        public void NotificationsShowAtOnceAndAtTheirTime()
        {
            using (var app = new AppDriver())
            {
                SignIn(app, "jsmith", "Summer2024!");
                app.Do("tap welcomeNext");
                app.Do("toggle switchNotification");

                // The immediate path shows up as notification id 0.
                UiThread.Invoke(() => NotificationService.SendNotification("Now", "Shown at once"));
                // Scheduled two seconds ahead with id 7, so the assert right after sees only the
                // immediate one.
                UiThread.Invoke(() => LocalNotifications.Current.Show("Later", "Shown at its time", 7, DateTime.Now.AddSeconds(2)));
                Assert.Equal(new[] { "notification 0 \"Now\": Shown at once" }, Notifications(app));

                // Three seconds covers the two-second delay, after which the scheduled
                // notification is the latest one shown.
                app.Do("wait 3");
                Assert.Equal("notification 7 \"Later\": Shown at its time", Notifications(app).Last());
            }
        }
    }
}
