/*
 * Tests the location watch that notifies the member and posts an event to the server after they
 * linger near a known place. Each test sets a GPS position with a text command and signs in, then
 * turns location on, moves to a coordinate and waits past the linger time. It then checks the
 * notification events and the server's geoFenceEvents list. Every test that turns location on
 * turns it off again before the driver is disposed.
 */
using System.Globalization;
using System.Linq;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    // The data's places near Fort Myers: Harbor Pharmacy, and Lee Memorial Emergency Room about 600 m from Home.
    // The server's geofence settings: 2000 m around the start, 50 m from a place, 5 s of lingering.
    public class GeoFenceTests
    {
        private const string Home = "gps 26.6300 -81.8700";
        private const string AtThePharmacy = "gps 26.6405 -81.8722";
        private const string AtTheEmergencyRoom = "gps 26.62905 -81.86405";
        /// <summary>
        /// Seven seconds is longer than the 5 s linger setting, so the check after the wait has run
        /// by the time it ends.
        /// </summary>
        private const string Linger = "wait 7";

        // John Smith, at home, on the Settings page with location off.
        private static AppDriver OnSettings()
        {
            var app = new AppDriver();
            ReturningDevice();
            // The position is set before sign-in, so home is the starting point when the app first
            // reads a location.
            app.Do(Home);
            SignIn(app, "jsmith", "Summer2024!");
            app.Do("tap Menu");
            app.Do("tap Settings");
            return app;
        }

        private static string[] Notifications(AppDriver app)
        {
            return app.Events.Where(e => e.StartsWith("notification ")).ToArray();
        }

        private static int PostedEvents(AppDriver app)
        {
            // Counts the events stored in the server's shared data; zero means nothing was posted.
            return app.Server.Store.List(app.Server.Store.Data, "geoFenceEvents").Count;
        }

        [Fact]
        public void LingeringAtAPharmacyNotifiesAndPostsTheEvent()
        {
            using (var app = new AppDriver())
            {
                app.Do(Home);
                SignIn(app, "jsmith", "Summer2024!");
                // This sign-in takes the first-run steps instead of ReturningDevice: past the
                // welcome page, notifications switched on, then location on.
                app.Do("tap welcomeNext");
                app.Do("toggle switchNotification");
                app.Do("tap btnNext");
                app.Do("toggle Enable Location Services");

                app.Do(AtThePharmacy);
                // Arriving alone does not notify; the single notification appears only after the
                // linger wait.
                Assert.Empty(Notifications(app));
                app.Do(Linger);

                Assert.Equal(new[] { "notification 0 \"EZHealth Notification\": A pharmacy is near you. Compare drug prices in the app." }, Notifications(app));
                // Single also proves that exactly one event was posted. The event carries the
                // type, the place name and the member ID.
                var posted = app.Server.Store.Data["geoFenceEvents"].AsArray().Single();
                Assert.Equal("Rx", (string)posted["EventType"]);
                Assert.Equal("Harbor Pharmacy", (string)posted["LocationName"]);
                Assert.Equal(1001, (int)posted["MasterId"]);
                app.Do("toggle Enable Location Services");
            }
        }

        // The check after the linger time uses where the member is then.
        [Fact]
        public void MovingAwayBeforeTheLingerTimeShowsNothing()
        {
            using (var app = OnSettings())
            {
                app.Do("toggle Enable Location Services");
                // Going back home before the wait means the later check finds the member away from
                // the place.
                app.Do(AtTheEmergencyRoom);
                app.Do(Home);
                app.Do(Linger);

                Assert.Empty(Notifications(app));
                Assert.Equal(0, PostedEvents(app));
                app.Do("toggle Enable Location Services");
            }
        }

        [Fact]
        public void WithNotificationsOffOnlyTheEventIsPosted()
        {
            using (var app = OnSettings())
            {
                // With notifications off, the location check still runs: the emergency-room visit
                // is posted as a Telemed event, but no notification shows.
                app.Do("toggle Enable Notifications");
                app.Do("toggle Enable Location Services");
                app.Do(AtTheEmergencyRoom);
                app.Do(Linger);

                Assert.Empty(Notifications(app));
                Assert.Equal("Telemed", (string)app.Server.Store.Data["geoFenceEvents"][0]["EventType"]);
                app.Do("toggle Enable Location Services");
            }
        }

        // A device whose language writes a decimal comma searches around where the member is.
        [Fact]
        public void WithADecimalCommaLingeringAtAPharmacyPostsTheEvent()
        {
            // The default culture is saved and restored in finally so later tests keep the
            // original. Parallel runs are disabled, so no other test sees the temporary culture.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            using (var app = OnSettings())
            {
                // The culture is set after sign-in, so only the location steps run with decimal
                // commas.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                try
                {
                    app.Do("toggle Enable Location Services");
                    app.Do(AtThePharmacy);
                    app.Do(Linger);
                }
                finally
                {
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                }

                Assert.Equal("Harbor Pharmacy", (string)app.Server.Store.Data["geoFenceEvents"][0]["LocationName"]);
                app.Do("toggle Enable Location Services");
            }
        }

        // Without a network, turning location on fails quietly: first at the settings, then (settings cached) at the place search.
        [Fact]
        public void WithoutANetworkTurningLocationOnKeepsTheAppRunning()
        {
            using (var app = OnSettings())
            {
                // Location is switched on three times: with the network off, with it on, and with
                // it off again after the settings were fetched once.
                app.Do("network off");
                app.Do("toggle Enable Location Services");
                app.Do("toggle Enable Location Services");
                app.Do("network on");
                app.Do("toggle Enable Location Services");
                app.Do("toggle Enable Location Services");
                app.Do("network off");
                app.Do("toggle Enable Location Services");

                // The only check is that no crash was recorded.
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed"));
                app.Do("toggle Enable Location Services");
            }
        }

        [Fact]
        public void TurningLocationOffStopsIt()
        {
            using (var app = OnSettings())
            {
                // Location is turned off before moving, so no notification and no posted event may
                // follow the linger.
                app.Do("toggle Enable Location Services");
                app.Do("toggle Enable Location Services");
                app.Do(AtThePharmacy);
                app.Do(Linger);

                Assert.Empty(Notifications(app));
                Assert.Equal(0, PostedEvents(app));
            }
        }
    }
}
