/*
 * Drives the claims screens end to end through a text-command driver. Each test signs a member in
 * with SignedIn and waits for server data with Until. It then taps, picks, types dates or switches
 * network and permission states, and checks the returned screen text or the recorded Events list.
 * SignedIn and Until are internal so the expense tests can reuse them. Expected dates are computed
 * from DateTime.Today with the invariant culture, so they line up with the stored claims' relative
 * offsets on any day the tests run.
 */
using System;
using System.Globalization;
using System.Linq;
using VeldaNo.Plugin;
using Xunit;

namespace VeldaNo.Tests
{
    public class ClaimsTests
    {
        // John Smith (DORDEREL plan, two dependents) signed in as a returning, verified user, on
        // the page the given dashboard tile opens.
        internal static AppDriver SignedIn(string tile)
        {
            var app = new AppDriver();
            // These settings are static and shared by every driver, so they are set before the
            // login commands read them. The assembly disables parallel test runs, so one test's
            // values cannot race another test running at the same time.
            SettingsManager.FirstLogin = false;
            SettingsManager.UserVerifiedEmail = true;
            app.Do("type entryUsername jsmith");
            app.Do("type entryPassword Summer2024!");
            app.Do("tap btnLogin");
            // The tile is tapped only after the login result is polled and the dashboard header is
            // on screen.
            Until(app, "== DashboardPage");
            app.Do("tap " + tile);
            return app;
        }

        // The screen once it shows the text; data arrives from the server off the UI thread.
        internal static string Until(AppDriver app, string text)
        {
            // Polls up to 50 times with 0.2 s waits, about 10 s in all, and stops early once the
            // text appears. If the text never appears, the Assert.Contains below fails the test.
            for (var i = 0; i < 50 && !app.Screen.Contains(text); i++)
            {
                app.Do("wait 0.2");
            }
            Assert.Contains(text, app.Screen);
            return app.Screen;
        }

        static string Month(int daysAgo)
        {
            // Formats the month heading that the list groups claims under, in English whatever the
            // device culture. For example, daysAgo 20 on the 5th of a month gives the previous
            // month's full name and its year.
            return DateTime.Today.AddDays(-daysAgo).ToString("MMMM yyyy", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void TheMemberSeesLastYearsClaimsByMonthAndPicksADependent()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                // Waits for the expected provider's card, which appears only after the claims
                // request returns; the default list shows the signed-in member's own claims.
                var screen = Until(app, "Lee Family Practice");

                // A claim 20 days old and one 200 days old must land in different month groups, so
                // the list spans at least the past 200 days. Each card joins its fields with " | "
                // and shows the service and paid dates as MM/dd/yyyy.
                Assert.Contains("group: " + Month(20), screen);
                Assert.Contains("Provider | Lee Family Practice | Service Date: | " + DateTime.Today.AddDays(-20).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                    + " | Paid Date: | " + DateTime.Today.AddDays(-14).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                    + " | Paid | np_medical.png | Patient | John Smith | You May Owe | $60.00", screen);
                Assert.Contains("group: " + Month(200), screen);
                // The other enrollees' claims must stay off the list until one of them is picked.
                Assert.DoesNotContain("Bright Smile Dental", screen);
                Assert.DoesNotContain("Riverside OB-GYN", screen);

                // Picking another enrollee reloads the list from the server, so Until is needed
                // again before checking.
                app.Do("pick pickerEnrollee Eliza Smith");
                screen = Until(app, "Riverside OB-GYN");

                Assert.Contains("Patient | Eliza Smith", screen);
                // The first member's claims are gone, so the list is replaced rather than appended
                // to.
                Assert.DoesNotContain("Lee Family Practice", screen);
            }
        }

        [Fact]
        public void TheClaimDetailsShowEveryFieldAndOpenTheEobInTheBrowser()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                var screen = app.Do("tap Lee Family Practice");

                Assert.StartsWith("== ClaimsDetailsPage", screen);
                // Builds a "|"-joined list of the details page's label texts. For a line like
                // label "Paid", Substring(7) drops the label prefix and the opening quote, and
                // Trim removes the closing quote, giving Paid.
                var fields = string.Join("|", screen.Split('\n').Where(l => l.StartsWith("label ")).Select(l => l.Substring(7).Trim('"')));
                // Field names and values alternate in page order. Assert.Contains on the joined
                // string checks both their order and their adjacency, so a reordered or extra
                // field in the middle fails the test.
                Assert.Contains("Lee Family Practice|Paid|Service Date|" + DateTime.Today.AddDays(-20).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                    + "|Patient|John Smith|Claim Number|23058788|Claim Type|Professional|Type of Service|Medical|Total Billed|$240.00|Paid by Plan|$180.00"
                    + "|Co-Pay|$25.00|Deductible|$35.00|Co-Insurance|$0.00|Ineligible|$0.00|You May Owe|$60.00", fields);

                app.Do("tap btnEOB");

                // Events.Last must be the open request, so no other event may follow the EOB tap.
                // The link is made of the server base URL, the member ID and a document number.
                Assert.Equal("open " + app.Server.BaseUrl + "/api/Eob/File/VN1001001/2305878801", app.Events.Last());
                // Back returns to the claims list, not the dashboard. The claim is then opened
                // again so the Customer Service link is checked from the details page as well.
                Assert.StartsWith("== ClaimsPage", app.Do("tap Back"));
                app.Do("tap Lee Family Practice");
                Assert.StartsWith("== CustomerServicePage", app.Do("tap Customer Service"));
            }
        }

        [Fact]
        public void TheFilterPanelIsAppliedByTheServer()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                // Each apply sends the panel's current values to the server, and the list shows
                // what comes back.
                app.Do("tap btnClaimFilters");
                app.Do("pick pickerClaimType Medical");
                var screen = app.Do("tap btnApplyFilter");
                Assert.Contains("Lee Family Practice", screen);
                Assert.Contains("Gulf Coast Imaging", screen);
                Assert.DoesNotContain("Harbor Pharmacy", screen);

                // The panel keeps earlier values between openings, so the claim type stays set and
                // the filters add up round by round.
                app.Do("tap btnClaimFilters");
                app.Do("date datepickerFrom " + DateTime.Today.AddDays(-100).ToString("yyyy-MM-dd"));
                screen = app.Do("tap btnApplyFilter");
                Assert.Contains("Lee Family Practice", screen);
                Assert.DoesNotContain("Gulf Coast Imaging", screen);

                app.Do("tap btnClaimFilters");
                // From is still 100 days ago in this round. Combined with a paid-date maximum of
                // 15 days ago, nothing is left: the 20-day-old claim was paid 14 days ago, and the
                // other claim is older than 100 days.
                app.Do("date dpPaidDateMax " + DateTime.Today.AddDays(-15).ToString("yyyy-MM-dd"));
                screen = app.Do("tap btnApplyFilter");
                Assert.Contains("No records found.", screen);

                app.Do("tap btnClaimFilters");
                // Both dates are widened to cover a full year, so only the claim number decides
                // which of the older claims is shown.
                app.Do("date datepickerFrom " + DateTime.Today.AddYears(-1).ToString("yyyy-MM-dd"));
                app.Do("date dpPaidDateMax " + DateTime.Today.ToString("yyyy-MM-dd"));
                app.Do("type entryClaimNumber 23080002");
                screen = app.Do("tap btnApplyFilter");
                Assert.Contains("Gulf Coast Imaging", screen);
                Assert.DoesNotContain("Lee Family Practice", screen);
                Assert.DoesNotContain("No records found.", screen);
            }
        }

        [Fact]
        public void NoClaimsShowTheNoRecordsLabel()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                app.Do("tap btnClaimFilters");
                // A claim number that no stored claim has gives an empty result.
                app.Do("type entryClaimNumber 99999999");
                var screen = app.Do("tap btnApplyFilter");

                // The empty state is the labelled message with no list row at all; rows appear as
                // lines starting with "row N:".
                Assert.Contains("label #lblNoRecordsFound \"No records found.\"", screen);
                Assert.DoesNotContain("row 1:", screen);
            }
        }

        [Fact]
        public void TheTogglesShowOrHideClaimNumberAndTotalBilledOnEveryCard()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                var screen = Until(app, "Lee Family Practice");
                // Both optional fields are hidden by default.
                Assert.DoesNotContain("Claim Number:", screen);
                Assert.DoesNotContain("Total Billed", screen);

                app.Do("tap btnClaimFilters");
                app.Do("tap btnDisplayClaimNumber");
                screen = app.Do("tap btnApplyFilter");
                // A count of four means every card in the default list gets the field, not just
                // the first one.
                Assert.Equal(4, Count(screen, "Claim Number: |"));
                Assert.Contains("Claim Number: | 23061200 |", screen);
                Assert.DoesNotContain("Total Billed", screen);

                app.Do("tap btnClaimFilters");
                // Tapping the claim-number toggle a second time turns it off.
                app.Do("tap btnDisplayClaimNumber");
                // The screen checked here is the one returned by the toggle tap itself, with no
                // apply step, so this change must show on the cards at once.
                screen = app.Do("tap btnDisplayTotalBilled");
                Assert.Equal(4, Count(screen, "Total Billed |"));
                Assert.Contains("Total Billed | $86.40 |", screen);
                Assert.DoesNotContain("Claim Number:", screen);
            }
        }

        // A denied claim owes a negative amount; the list shows what the details page shows.
        [Fact]
        public void ANegativeOweAmountShowsAsNothingOwed()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                var screen = Until(app, "Gulf Coast Imaging");
                Assert.Contains("Gulf Coast Imaging | Service Date: | " + DateTime.Today.AddDays(-200).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), screen);
                // The test requires $0.00 for the denied claim, and no "$-" text may appear
                // anywhere on the screen.
                Assert.Contains("Denied | np_medical.png | Patient | John Smith | You May Owe | $0.00", screen);
                Assert.DoesNotContain("$-", screen);
            }
        }

        [Fact]
        public void AClaimWithoutAnEobGivesTheInvalidDocumentAlert()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                // This enrollee's claim is the one whose EOB tap must raise the document alert
                // instead of opening a link.
                app.Do("pick pickerEnrollee Jacob Smith");
                Until(app, "Clear View Optometry");
                app.Do("tap Clear View Optometry");
                app.Do("tap btnEOB");

                Assert.Contains("alert \"ZENRAVIA-EZ Health Guide\": The document could not be found. [OK]", app.Events);
                Assert.DoesNotContain(app.Events, e => e.StartsWith("open "));
            }
        }

        [Fact]
        public void WithStorageDeniedTheEobAsksForThePermissionFirst()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                app.Do("tap Lee Family Practice");
                // Storage is denied after the details page has opened, so the permission check
                // happens at the EOB tap; answer OK dismisses the alert.
                app.Do("permission storage denied");
                app.Do("tap btnEOB");
                app.Do("answer OK");

                Assert.Contains("alert \"ZENRAVIA-EZ Health Guide\": To view EOBs and Documents please enable local storage permissions. [OK]", app.Events);
                Assert.DoesNotContain(app.Events, e => e.StartsWith("open "));

                // The member allows it when asked again; the EOB then opens.
                app.Do("permission storage granted");
                // After permission is granted, the test answers one more prompt and then checks
                // only that the final tap opens the document.
                app.Do("tap btnEOB");
                app.Do("answer OK");
                app.Do("tap btnEOB");
                Assert.StartsWith("open ", app.Events.Last());
            }
        }

        [Fact]
        public void OfflineTheEobSaysSomethingWentWrongAndStopsTheBusyBar()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                Until(app, "Lee Family Practice");
                app.Do("tap Lee Family Practice");
                // The network is cut after the page has loaded, so only the EOB request fails.
                app.Do("network off");
                app.Do("tap btnEOB");

                Assert.Contains("alert \"ZENRAVIA-EZ Health Guide\": Something went wrong. [OK]", app.Events);
                // A "\nbusy" match would be a line starting with busy, so the screen returned
                // after OK must no longer show the progress bar.
                Assert.DoesNotContain("\nbusy", app.Do("answer OK"));
            }
        }

        // Offline, changing the member, applying the filters and opening the page each say so.
        [Fact]
        public void OfflineTheClaimsListSaysSomethingWentWrong()
        {
            using (var app = SignedIn("Check My Claims"))
            {
                // Counts the failure alerts so far. Each step below must add at least one alert
                // compared with the count taken before it.
                int Failed() => app.Events.Count(e => e == "alert \"ZENRAVIA-EZ Health Guide\": Something went wrong. [OK]");
                Until(app, "Lee Family Practice");
                app.Do("network off");

                app.Do("pick pickerEnrollee Eliza Smith");
                var shown = Failed();
                Assert.True(shown > 0);
                app.Do("tap btnClaimFilters");
                app.Do("tap btnApplyFilter");
                Assert.True(Failed() > shown);
                shown = Failed();
                // Leaving for the dashboard and reopening the page triggers the page's first load
                // again, which must also fail with the alert.
                app.Do("tap Home");
                app.Do("tap Check My Claims");
                Assert.True(Failed() > shown);
                // None of the three failures may end in a crash event.
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed"));
            }
        }

        static int Count(string text, string part)
        {
            // Splitting on the marker gives one more piece than there are markers, so subtracting
            // one gives the count. For example, two markers give three pieces and a count of 2.
            return text.Split(part).Length - 1;
        }
    }
}
