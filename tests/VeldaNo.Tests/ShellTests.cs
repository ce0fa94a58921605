/*
 * Exercises the app shell after a full sign-in on a new device. It covers the side menu per member
 * coverage, dashboard tiles, header and bottom bar navigation, Back history, error and offline
 * handling, the customer service questions, and the web view that sends headers. Notification
 * settings, push channel registration and dashboard fallbacks for ended coverage or missing member
 * data are covered too. Most tests use the local SignedIn, and a few build the driver themselves
 * to edit the store first. Assertions read screen text, list rows through Rows, the events log and
 * the fake server's store and outbox.
 */
using System;
using System.Linq;
using System.Net.Http;
using VeldaNo.Helpers;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace VeldaNo.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// Every analytics event carries this suffix, so expected events append it.
        /// </summary>
        private const string Brand = " {Brand=ZENRAVIA-EZ Health Guide}";

        // Signs in on a new device: the walkthrough, then (unverified e-mail) the mailed link and "I Just Verified".
        private static AppDriver SignedIn(string user, string password)
        {
            var app = new AppDriver();
            app.Do("type entryUsername " + user);
            app.Do("type entryPassword " + password);
            app.Do("tap btnLogin");
            app.Do("tap welcomeNext");
            app.Do("tap btnNext");
            app.Do("tap btnNext");
            // The last walkthrough tap lands on ConfirmEmail only for an unverified account, and
            // otherwise the verification step is skipped.
            if (app.Do("tap btnDone").StartsWith("== ConfirmEmail"))
            {
                app.Do("tap btnResendEmail");
                // The verification message body is the link itself. Fetching it on the fake server
                // verifies the account before btnVerified is tapped. Last picks the newest
                // Verification message, the one just resent.
                new HttpClient().GetStringAsync(app.Server.Outbox.Last(m => m.Kind == "Verification").Body).Wait();
                app.Do("tap btnVerified");
            }
            return app;
        }

        private static string[] Rows(string screen)
        {
            // Keeps the text after "row N: " of each list row, e.g. "  row 2: Claims" gives
            // "Claims".
            return screen.Split('\n').Where(l => l.StartsWith("  row ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
        }

        [Fact]
        public void TheSideMenuFollowsTheMembersCoverage()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                var menu = app.Do("tap Menu");

                Assert.StartsWith("== MasterPage", menu);
                // The subscriber's coverage brings every feature, so this is the full menu in
                // order.
                Assert.Equal(new[] { "DORDEREL", "Clever Health", "RealTimeChoices", "Virtual ID Cards", "Rx Comparison", "Claims", "My Benefits",
                    "Accumulators", "Medical Expenses", "Chronic Disease Management", "Marquee Health", "Network Links" }, Rows(menu));
            }
        }

        // No DORDEREL plan, chronic disease, products or Rx page access: only the telemed app and the items every member has.
        [Fact]
        public void AMemberWithAPlainPlanGetsAShorterMenuWithTheTelemedApp()
        {
            using (var app = SignedIn("mlopez", "Welcome1!"))
            {
                var menu = app.Do("tap Menu");
                // With the telemed app not installed, the tap opens its store page. After install,
                // the same tap starts the app, and each tap logs analytics first.
                app.Do("tap RealTimeTelemed");
                app.Do("install com.mdlive.mobile");
                app.Do("tap RealTimeTelemed");

                Assert.Equal(new[] { "RealTimeTelemed", "Virtual ID Cards", "Claims", "My Benefits", "Accumulators", "Network Links" }, Rows(menu));
                // SkipWhile starts the comparison at the first telemed event, so events from
                // sign-in are ignored.
                Assert.Equal(new[] { "analytics RealTimeTelemedOpen" + Brand, "open https://play.google.com/store/apps/details?id=com.mdlive.mobile",
                    "analytics RealTimeTelemedOpen" + Brand, "start activity com.mdlive.mobile" }, app.Events.SkipWhile(e => !e.Contains("Telemed")));
            }
        }

        [Fact]
        public void MenuHeaderAndBottomBarOpenTheirPagesAndLinks()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                Assert.StartsWith("== ClaimsPage", app.Do("tap Claims"));
                app.Do("tap Menu");
                // An outside link leaves the menu open.
                app.Do("tap Rx Comparison");
                // Settings is still reachable with no new Menu tap, which shows the menu stayed
                // open after the outside link.
                Assert.StartsWith("== SettingsPage", app.Do("tap Settings"));
                app.Do("tap Menu");
                Assert.StartsWith("== CustomerServicePage", app.Do("tap Support"));
                app.Do("tap Menu");
                // btnHome is the menu header's way back to the dashboard, while Search, Benefits
                // and Home belong to the bottom bar.
                Assert.StartsWith("== DashboardPage", app.Do("tap btnHome"));
                Assert.StartsWith("== SearchPage", app.Do("tap Search"));
                Assert.StartsWith("== MyBenefitsMembersPage", app.Do("tap Benefits"));
                Assert.StartsWith("== DashboardPage", app.Do("tap Home"));

                Assert.Contains("analytics ClaimsPageOpen" + Brand, app.Events);
                Assert.Contains("analytics RxComparisionOpen" + Brand, app.Events);
                // The Rx link has a query of its own: the token is one more parameter of it.
                var rx = app.Events.Single(e => e.StartsWith("open https://cleverrx.com/"));
                // Exactly one '?' means the token was joined to the existing query with '&' rather
                // than starting a second one.
                Assert.Single(rx, c => c == '?');
                Assert.Contains("&auth=ey", rx);
            }
        }

        [Fact]
        public void TheDashboardShowsTheMemberAndOpensItsTiles()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                var dashboard = app.Screen;
                // Hiding the message banner removes lblMessage from the dashboard.
                var hidden = app.Do("tap btnHideMessage");
                app.Do("tap Clever Health");
                // The member's name on the dashboard is tappable and opens the benefits members
                // page.
                var benefits = app.Do("tap lblFullName");
                app.Do("tap Home");
                var cards = app.Do("tap ID Card");
                app.Do("tap Home");
                var claims = app.Do("tap Check My Claims");

                Assert.Contains("label \"Welcome\"", dashboard);
                Assert.Contains("label #lblFullName \"John Smith\" (tap)", dashboard);
                Assert.Contains("label #lblMemberID \"VN1001001\"", dashboard);
                Assert.Contains("label #lblGroupNumber \"G5001\"", dashboard);
                Assert.Contains("label #lblMessage \"Important Message: Your new ID card is ready in the app.\"", dashboard);
                // The badge shows the two unread seeded messages.
                Assert.Contains("image \"badge.png\"\nlabel \"2\"", dashboard);
                Assert.DoesNotContain("lblMessage", hidden);
                Assert.Equal(new[] { "Go to DORDEREL", "Clever Health", "Rx Comparison", "Check My Claims", "Accumulators", "Medical Expenses",
                    "Chronic Disease Management", "Marquee Health", "Network Links" }, Rows(dashboard).Select(r => r.Split(" | ")[1]));
                Assert.Contains("analytics CleverHealthOpen" + Brand, app.Events);
                // The tile opens an outside address with the token passed as the auth parameter.
                Assert.Contains(app.Events, e => e.StartsWith("open https://www.memberlinks.example/Transfer/Index/132?auth=ey"));
                Assert.StartsWith("== MyBenefitsMembersPage", benefits);
                Assert.StartsWith("== VirtualIDCardsPage", cards);
                Assert.StartsWith("== ClaimsPage", claims);
            }
        }

        [Fact]
        public void BackReturnsToThePageOpenedBefore()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                app.Do("tap Claims");
                app.Do("tap Menu");
                app.Do("tap Accumulators");

                // Back returns through the pages in reverse order of opening: Accumulators to
                // Claims, then to the dashboard.
                Assert.StartsWith("== ClaimsPage", app.Do("back"));
                Assert.StartsWith("== DashboardPage", app.Do("back"));
            }
        }

        // The page a Back leaves is dropped from the history, so a later Back skips it.
        [Fact]
        public void BackAfterGoingBackAndOnAgainSkipsThePageLeft()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                app.Do("tap Network Links");
                app.Do("tap Menu");
                app.Do("tap Settings");
                // Back from Settings drops it from the history, so the Back from Support later
                // lands on Networks and not on Settings.
                app.Do("back");
                app.Do("tap Menu");
                app.Do("tap Support");

                Assert.StartsWith("== NetworksPage", app.Do("back"));
            }
        }

        // A claim's details, opened over the claims and closed by its Back button or Android's, leave the history as it was.
        [Fact]
        public void BackAfterClosingAClaimsDetailsDropsThePageLeft()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                app.Do("tap Accumulators");
                app.Do("tap Menu");
                app.Do("tap Claims");
                // Waiting for the claim row ensures the list has loaded before it is tapped.
                ClaimsTests.Until(app, "Lee Family Practice");
                app.Do("tap Lee Family Practice");
                // The details are closed once by their own Back button and then, after reopening,
                // by the Android Back below.
                app.Do("tap Back");
                app.Do("tap Lee Family Practice");

                // This Back only closes the details, and the next two walk the history as before
                // they were opened.
                Assert.StartsWith("== ClaimsPage", app.Do("back"));
                Assert.StartsWith("== AccumulatorsPage", app.Do("back"));
                Assert.StartsWith("== DashboardPage", app.Do("back"));
            }
        }

        // After the shell is left for the login page, the old history no longer takes Back.
        [Fact]
        public void BackOnTheLoginPageAfterLogoutLeavesTheApp()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                app.Do("tap Claims");
                app.Do("tap Menu");
                app.Do("tap Settings");
                app.Do("tap Logout");
                // Android Back on the login page right after logout.
                app.Do("back");

                // The app closes instead of going back into the shell pages opened before logout.
                Assert.Contains("app closed by Back", app.Events);
            }
        }

        // A failing server gives the alert, the crash log and the error log; without a network, the warning only.
        [Fact]
        public void AnErrorIsShownLoggedAndReportedAndOfflineOnlyWarned()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                // A null entry at the head of the stored questions makes the Support page's
                // question load fail.
                app.Server.Store.Data["faq"].AsArray().Insert(0, null);
                app.Do("tap Menu");
                var failed = app.Do("tap Support");
                app.Do("answer OK");
                // The event count taken here limits the offline check to events that come after
                // it.
                var events = app.Events.Count;
                app.Do("network off");
                app.Do("tap Menu");
                var offline = app.Do("tap Support");

                Assert.Contains("-- alert: ZENRAVIA-EZ Health Guide --\nSomething went wrong.", failed);
                Assert.Contains(app.Events, e => e.StartsWith("crash log System.Exception"));
                // Exactly one error log reaches the server, with the member id 1001 in
                // Host.ServerName.
                var log = app.Server.Store.Data["errorLogs"].AsArray().Single();
                Assert.Equal("Error occured while loading the questions in customer service page.", (string)log["Message"]);
                Assert.Equal(1001, (int)log["Host"]["ServerName"]);
                Assert.Contains("-- alert: Warning --\nNo internet connection.", offline);
                // Offline only warns, and no crash log follows the count taken before the network
                // went off.
                Assert.DoesNotContain(app.Events.Skip(events), e => e.StartsWith("crash log"));
            }
        }

        [Fact]
        public void CustomerServiceCallsAndSearchesAndPagesTheFaq()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                var page = app.Do("tap Support");
                app.Do("tap Call Now");
                // Each scroll loads the next page of questions, so the list grows from 5 rows to
                // 7.
                var more = app.Do("scroll searchlist");
                app.Do("type entrySearch card");
                // The search result is read after a two-second wait rather than straight after
                // typing.
                var found = app.Do("wait 2");

                Assert.Contains("label #lblMemberID \"VN1001001\"", page);
                // Labels nested inside the contact block are indented two spaces in the screen
                // dump.
                Assert.Contains("label \"Hours:\"\n  label \"Mon-Fri 8:00 AM - 5:00 PM\"\n  label \"Phone:\"\n  label \"18005550100\"", page);
                Assert.Equal(5, Rows(page).Length);
                Assert.Contains("open tel:18005550100", app.Events);
                Assert.Equal(7, Rows(more).Length);
                Assert.Equal(new[] { "How do I get a new ID card? | Open Virtual ID Cards and tap New Card; a card is mailed to the address on file." }, Rows(found));
            }
        }

        // A page of questions that failed to load is asked for again by the next scroll.
        [Fact]
        public void TheFaqPageThatFailedIsLoadedByTheNextScroll()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                app.Do("tap Menu");
                app.Do("tap Support");
                app.Do("network off");
                // The scroll with the network off fails and raises an alert, which OK dismisses.
                app.Do("scroll searchlist");
                app.Do("answer OK");
                app.Do("network on");
                // The retry loads the same page that failed, so the list reaches 7 rows and ends
                // with that page's last question.
                var more = app.Do("scroll searchlist");

                Assert.Equal(7, Rows(more).Length);
                Assert.EndsWith("Can I compare prescription prices? | Yes, open Rx Comparison and enter the drug name.", Rows(more).Last());
            }
        }

        // The page's web view is the one shown: it loads the address with the member's token in its own headers, and no token is left
        // in the headers that every web view sends to any host.
        [Fact]
        public void TheWebPageWithHeadersSendsTheTokenFromTheViewShownOnly()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                FormsWebView shown = null;
                // The page is built and pushed on the UI thread, and its web view is looked up by
                // the name WebContent.
                UiThread.Invoke(() =>
                {
                    var page = new WebViewWithHeadersPage("Member Portal", "https://portal.example/home");
                    MasterDetPage.MDPage.Navigation.PushModalAsync(page);
                    shown = page.FindByName<FormsWebView>("WebContent");
                });
                // "show" returns the current screen, now with the pushed page on top.
                var screen = app.Do("show");

                Assert.Contains("webview #WebContent https://portal.example/home", screen);
                Assert.Equal("Bearer " + Application.Current.Properties["Access_Token"], shown.LocalRegisteredHeaders["Authorization"]);
                // GlobalRegisteredHeaders is static and shared by every web view, so it must not
                // hold the token.
                Assert.False(FormsWebView.GlobalRegisteredHeaders.ContainsKey("Authorization"));
            }
        }

        [Fact]
        public void TheSearchPageShowsItsList()
        {
            using (var app = SignedIn("jsmith", "Summer2024!"))
            {
                var search = app.Do("tap Search");

                Assert.Equal(new[] { "search.png | My Deductibles", "search.png | Plan Documents", "search.png |  RX Formulary",
                    "search.png |  Prescription Discount", "search.png |  Customer Service" }, Rows(search));
            }
        }

        [Fact]
        public void TurningNotificationsOnWhenTheDeviceBlocksThemOffersItsSettings()
        {
            using (var app = new AppDriver())
            {
                app.Do("type entryUsername jsmith");
                app.Do("type entryPassword Summer2024!");
                app.Do("tap btnLogin");
                app.Do("tap welcomeNext");
                // The device blocks notifications before the toggle, so turning them on raises the
                // alert, and Continue opens the app's details settings.
                app.Do("notifications off");
                var alert = app.Do("toggle switchNotification");
                app.Do("answer Continue");

                Assert.Contains("-- alert: Alert --\nNotifications for this App is disabled click on continue to open app notification settings page.\n[Cancel] [Continue]", alert);
                Assert.Contains("start activity android.settings.APPLICATION_DETAILS_SETTINGS package:com.fensazo.veldano", app.Events);
            }
        }

        [Fact]
        public void TheDashboardRegistersTheOpenChannelForTheMember()
        {
            using (var app = SignedIn("mlopez", "Welcome1!"))
            {
                // Single checks that exactly one channel was registered, and both its address and
                // named user are the member id 2001.
                var channel = app.Server.Store.Data["airshipChannels"].AsArray().Single();

                Assert.Equal("2001", (string)channel["address"]);
                Assert.Equal("2001", (string)channel["named_user_id"]);
            }
        }

        // Coverage that has ended leaves no primary plan: the dashboard takes the first plan's group.
        [Fact]
        public void TheDashboardOfAMemberWhoseCoverageEndedUsesTheFirstPlan()
        {
            using (var app = new AppDriver())
            {
                // Dates use the store's own format, and each plan and its first covered member end
                // yesterday.
                var ended = DateTime.Today.AddDays(-1).ToString("yyyy-MM-ddTHH:mm:ss");
                foreach (var plan in app.Server.Store.Member(1001)["Document"]["Plan"].AsArray())
                {
                    plan["TermDate"] = ended;
                    plan["CoveredMember"][0]["TermDate"] = ended;
                }
                SignInTests.ReturningDevice();

                // SignIn returns the screen it lands on, here the dashboard.
                var dashboard = SignInTests.SignIn(app, "jsmith", "Summer2024!");

                Assert.Contains("label #lblGroupNumber \"G5001\"", dashboard);
                Assert.Contains("Check My Claims", dashboard);
                Assert.DoesNotContain("-- alert", dashboard);
                Assert.Contains("Virtual ID Cards", Rows(app.Do("tap Menu")));
                // The tile still opens its page with its content and no alert, even though no plan
                // is current.
                var dorderel = app.Do("tap DORDEREL");
                Assert.Contains("Contact a Coach", dorderel);
                Assert.DoesNotContain("-- alert", dorderel);
            }
        }

        // The server has no member data for the signed-in id: the member is told so and sent back to sign in.
        [Fact]
        public void AMemberWithoutDataIsSentBackToSignIn()
        {
            using (var app = new AppDriver())
            {
                // Removing member 1001 from the store lets sign-in pass while leaving no member
                // data to load.
                app.Server.Store.Data["members"].AsArray().Remove(app.Server.Store.Member(1001));
                SignInTests.ReturningDevice();

                var alert = SignInTests.SignIn(app, "jsmith", "Summer2024!");

                Assert.Contains("-- alert: ZENRAVIA-EZ Health Guide --\n" + StringHelper._NoMemberData, alert);
                // OK on the alert returns to the login page.
                Assert.StartsWith("== LoginPage", app.Do("answer OK"));
            }
        }
    }
}
