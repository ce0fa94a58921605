/*
 * Drives the app through an AppDriver that takes text commands (type, tap, answer, finger,
 * network, wait, sleep, resume) and returns the resulting screen as text, which xUnit assertions
 * then check. Each test creates its own driver in a using block, so every case starts from a fresh
 * app and server. The helpers set or read app state through UiThread.Invoke and read SecureStorage
 * directly. The tests cover sign-in outcomes, the first-device walk-through, email confirmation,
 * fingerprint sign-in, time spent in the background and expired sessions. Where expiry matters, a
 * test sets the server's token lifetime before it signs in.
 */
using System;
using System.Linq;
using System.Net.Http;
using VeldaNo.Plugin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VeldaNo.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Fills both fields and then taps login, returning the screen after that tap, so callers
        /// can assert where sign-in led.
        /// </summary>
        internal static string SignIn(AppDriver app, string username, string password)
        {
            app.Do("type entryUsername " + username);
            app.Do("type entryPassword " + password);
            return app.Do("tap btnLogin");
        }

        // A device on which someone has signed in before: no walk-through.
        internal static void ReturningDevice()
        {
            // Callers must run this before SignIn; without it the first-login flag stays set and
            // sign-in opens the walk-through instead.
            UiThread.Invoke(() => SettingsManager.FirstLogin = false);
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue leaves the captured value at
        /// its default; tests use this to show that nothing was stored.
        /// </summary>
        internal static object Property(string key)
        {
            object value = null;
            UiThread.Invoke(() => Application.Current.Properties.TryGetValue(key, out value));
            return value;
        }

        internal static string Stored(string key)
        {
            // Blocks on the asynchronous read; a key that was never written or was removed reads
            // as null.
            return Xamarin.Essentials.SecureStorage.GetAsync(key).Result;
        }

        [Fact]
        public void AReturningVerifiedMemberSignsInToTheDashboard()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();

                var screen = SignIn(app, "jsmith", "Summer2024!");

                Assert.StartsWith("== DashboardPage", screen);
                Assert.Equal(1001, Property("MasterID"));
                Assert.Equal("7d0c6a52-1b1e-4c59-9d1a-000000001001", Property("AccountID"));
                // Convert.ToInt32 accepts whichever numeric type the property holds, so the
                // comparison does not depend on it.
                Assert.Equal(3600, Convert.ToInt32(Property("ExpiryInMinutes")));
                // A successful sign-in keeps the password in secure storage, which the fingerprint
                // tests later sign in with.
                Assert.Equal("Summer2024!", Stored("Password"));
                // The server also records an install for the member's id.
                Assert.Contains(app.Server.Store.Data["installs"].AsArray(), i => (int)i["MasterId"] == 1001);
            }
        }

        [Fact]
        public void TheFirstSignInOnADeviceWalksThroughToConfirmEmail()
        {
            using (var app = new AppDriver())
            {
                // With the first-login flag left set, sign-in leads through these pages in this
                // order before the email confirmation.
                Assert.StartsWith("== WelcomePage", SignIn(app, "mlopez", "Welcome1!"));
                Assert.StartsWith("== NotificationPage", app.Do("tap Next"));
                Assert.StartsWith("== LocationPage", app.Do("tap Next"));
                Assert.StartsWith("== PaperlessEobPage", app.Do("tap Next"));

                Assert.StartsWith("== ConfirmEmail", app.Do("tap Done"));
                // The email entry comes prefilled with the address the server holds for the
                // member.
                Assert.Contains("entry #entryEmail \"maria.lopez@mail.example\"", app.Screen);
            }
        }

        [Fact]
        public void AnUnverifiedReturningMemberIsAskedToConfirmTheEmail()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();

                // Even without the walk-through, an unverified member lands on email confirmation
                // instead of the dashboard.
                Assert.StartsWith("== ConfirmEmail", SignIn(app, "mlopez", "Welcome1!"));
            }
        }

        [Fact]
        public void EmptyFieldsShowTheirMessagesAndSendNothing()
        {
            using (var app = new AppDriver())
            {
                var screen = app.Do("tap btnLogin");

                Assert.Contains("label #lblEmptyUsernameValidation \"Username is required\"", screen);
                Assert.Contains("label #lblEmptyPasswordValidation \"Password is required\"", screen);
                // No Access_Token property after the tap means no sign-in completed.
                Assert.Null(Property("Access_Token"));

                // Each label clears only when its own field is filled; the password message
                // remains.
                screen = app.Do("type entryUsername jsmith");
                Assert.DoesNotContain("lblEmptyUsernameValidation", screen);
                Assert.Contains("lblEmptyPasswordValidation", screen);
            }
        }

        [Fact]
        public void WrongCredentialsShowTheInvalidCredentialsAlertAndStoreNothing()
        {
            using (var app = new AppDriver())
            {
                var screen = SignIn(app, "jsmith", "Winter2024!");

                Assert.Contains("-- alert: Invalid Credentials --", screen);
                screen = app.Do("answer OK");
                // Answering OK dismisses the alert and returns to the login page; the line break
                // after "Login" checks that the button line ends with that label.
                Assert.StartsWith("== LoginPage", screen);
                Assert.Contains("button #btnLogin \"Login\"\n", screen);
                // Credentials reach secure storage only when sign-in succeeds.
                Assert.Null(Stored("Username"));
            }
        }

        [Fact]
        public void ConfirmEmailResendsTheMailAndMovesOnOnceTheServerMarksItVerified()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "mlopez", "Welcome1!");

                Assert.Contains("A confirmation email has been sent", app.Do("tap btnResendEmail"));
                app.Do("answer Ok");
                // Last picks the newest verification mail for that address, which is the one the
                // resend just produced.
                var mail = app.Server.Outbox.Last(m => m.Kind == "Verification" && m.To == "maria.lopez@mail.example");

                // The link has not been fetched yet, so the server still reports the email as
                // unverified.
                Assert.Contains("-- alert: Confirm Email --\nPlease verify your email", app.Do("tap btnVerified"));
                app.Do("answer Ok");

                using (var client = new HttpClient())
                {
                    // The mail body is used as a URL, and a GET on it is what lets the next tap
                    // find the email verified.
                    client.GetStringAsync(mail.Body).Wait();
                }
                Assert.StartsWith("== DashboardPage", app.Do("tap btnVerified"));
                Assert.True(SettingsManager.UserVerifiedEmail);
            }
        }

        [Fact]
        public void ConfirmEmailShowsAnErrorWhenItsRequestsFail()
        {
            using (var app = new AppDriver())
            {
                // A five-second token lifetime lets "wait 5" below expire the session.
                app.Server.Store.TokenLifetimeSeconds = 5;
                SignIn(app, "mlopez", "Welcome1!");
                app.Do("tap Next");
                app.Do("tap Next");
                app.Do("tap Next");
                // The network goes off before Done, so the page's request on arrival fails and
                // shows the Error alert.
                app.Do("network off");

                Assert.Contains("-- alert: Error --\nSomething went wrong.", app.Do("tap Done"));
                app.Do("answer Ok");
                app.Do("type entryEmail maria.lopez@mail.example");
                Assert.Contains("-- alert: Error --\nSomething went wrong.", app.Do("tap btnResendEmail"));
                app.Do("answer Ok");
                app.Do("network on");
                // Back online, but the wait outlasts the token lifetime, so the later requests
                // fail on the expired session.
                app.Do("wait 5");

                // The expired session gets no profile, and its resend is refused.
                Assert.Contains("-- alert: Confirm Email --\nPlease verify your email", app.Do("tap btnVerified"));
                app.Do("answer Ok");
                Assert.Contains("-- alert: Error --\nSomething went wrong.", app.Do("tap btnResendEmail"));
                // Across all these failures the app must not crash, and no verification mail is
                // ever sent.
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed"));
                Assert.DoesNotContain(app.Server.Outbox, m => m.Kind == "Verification");
            }
        }

        [Fact]
        public void AFingerprintSignsInWithTheStoredCredentialsOnlyWhenItMatches()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                // A matching finger is given right after sign-in, before going to Settings.
                app.Do("finger ok");
                app.Do("tap Menu");
                app.Do("tap Settings");

                // The new login page asks for the finger at once, as something is stored.
                Assert.Contains("-- fingerprint prompt: Provide authentication --", app.Do("tap Logout"));
                var screen = app.Do("finger fail");
                // A failed finger leaves the plain login page with its Login button.
                Assert.StartsWith("== LoginPage", screen);
                Assert.Contains("button #btnLogin \"Login\"\n", screen);

                app.Do("tap btnFingerprint");
                // Asking again through the button with a matching finger signs in straight to the
                // dashboard.
                Assert.StartsWith("== DashboardPage", app.Do("finger ok"));
            }
        }

        [Fact]
        public void RemovingTheBiometricDataInSettingsForgetsTheStoredCredentials()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                app.Do("finger ok");
                app.Do("tap Menu");
                app.Do("tap Settings");

                app.Do("tap Remove Biometric Login");
                // Removal first asks for a Yes, then reports the result in an alert that needs OK.
                Assert.Contains("Biometric login data removed", app.Do("answer Yes"));
                app.Do("answer OK");
                Assert.Null(Stored("Username"));
                Assert.Null(Stored("Password"));

                var screen = app.Do("tap Logout");
                // With nothing stored, the new login page does not prompt for a finger, and the
                // button reports that no data is present.
                Assert.DoesNotContain("fingerprint prompt", screen);
                Assert.Contains("No login data detected", app.Do("tap btnFingerprint"));
            }
        }

        // The app comes back after the given time away: App.OnSleep stored the deadline, which
        // moves back by that much.
        private static string AwayFor(AppDriver app, int seconds)
        {
            app.Do("sleep");
            // Moves the time stored at sleep back by the given seconds, so resume sees that much
            // time away; for example, 200 makes the gap exceed 180.
            UiThread.Invoke(() => Application.Current.Properties["BackgroundedTime"] = ((DateTime)Application.Current.Properties["BackgroundedTime"]).AddSeconds(-seconds));
            return app.Do("resume");
        }

        [Fact]
        public void MoreThan180SecondsAwayReturnsToTheLoginPage()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");

                // Each call sleeps again and shifts only the newly stored time, so the amounts do
                // not add up: 60 and 179 stay signed in, while 200 goes back to login.
                Assert.StartsWith("== DashboardPage", AwayFor(app, 60));
                Assert.StartsWith("== DashboardPage", AwayFor(app, 179));
                Assert.StartsWith("== LoginPage", AwayFor(app, 200));
            }
        }

        [Fact]
        public void AnErrorOnAnExpiredSessionGoesBackToTheLoginPage()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                // A five-second lifetime lets "wait 5" below expire the token while the app sits
                // on Settings.
                app.Server.Store.TokenLifetimeSeconds = 5;
                SignIn(app, "jsmith", "Summer2024!");
                app.Do("tap Menu");
                app.Do("tap Settings");
                app.Do("wait 5");

                // The profile request is refused with the expired token.
                var screen = app.Do("tap Manage Profile");

                Assert.StartsWith("== LoginPage", screen);
                // Unlike the confirm-email page, this failure goes back to login without showing
                // any alert.
                Assert.DoesNotContain("-- alert", screen);
            }
        }
    }
}
