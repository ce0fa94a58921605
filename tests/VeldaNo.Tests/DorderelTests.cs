/*
 * Checks the DORDEREL programme page and the drug-price clients. SignedIn uses the SignInTests
 * helpers to sign the member in on a returning device. Each test may edit the fake server's member
 * data before navigating, then reads the screen text or the Events list. Tiles turns the page's
 * monthly grid into "Month:icon" strings so month order and status icons can be compared directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    public class DorderelTests
    {
        // John Smith, whose DORDEREL plan shows its tile on the dashboard, signed in on a known device.
        private static AppDriver SignedIn()
        {
            var app = new AppDriver();
            ReturningDevice();
            SignIn(app, "jsmith", "Summer2024!");
            return app;
        }

        // The month labels and status icons as the page draws them, one "Jan:ic_checked.png" a tile.
        private static string[] Tiles(string screen)
        {
            var lines = screen.Split('\n');
            // If the heading is missing, IndexOf gives -1 and start becomes 0, so the grid is read
            // from the top of the screen.
            var start = Array.IndexOf(lines, "label \"Activity Involvement\"") + 1;
            // The twelve tiles follow the heading as alternating label and image lines, so tile i
            // reads lines start+2i and start+2i+1. An image line with no file name leaves an empty
            // icon part, such as "Apr:".
            return Enumerable.Range(0, 12).Select(i => lines[start + 2 * i].Replace("label ", "").Trim('"') + ":"
                + lines[start + 2 * i + 1].Replace("image", "").Trim(' ', '"')).ToArray();
        }

        [Fact]
        public void TheDorderelPageShowsTheProgrammeAndOpensItsTools()
        {
            using (var app = SignedIn())
            {
                var screen = app.Do("tap Go to DORDEREL");
                // The token is read from the stored properties after sign-in so the expected
                // lessons link can include it.
                var token = (string)Property("Access_Token");

                Assert.StartsWith("== DORDERELPage", screen);
                Assert.Contains("label #lblMemberID \"VN1001001\"", screen);
                Assert.Contains("label #lblGroupNumber \"G5001\"", screen);
                // The last tile is the current month, which has no icon by default.
                Assert.Equal(DateTime.Today.ToString("MMM", CultureInfo.InvariantCulture) + ":", Tiles(screen)[11]);
                app.Do("tap Contact a Coach");
                app.Do("tap DNA Screening");
                app.Do("tap Lessons");
                app.Do("tap RealTimeTelemed");
                // Assert.Equal on the filtered events checks that the four tools open in tap order
                // and that nothing else opened a link.
                Assert.Equal(new[]
                {
                    "open tel:18005550100",
                    "open https://www.plansponsor.example/media/1091/dnascreening.pdf",
                    "open " + StringHelper._lessonsLink + "?auth=" + token,
                    "open https://play.google.com/store/apps/details?id=" + StringHelper._MDLivePackageNameAndroid,
                }, app.Events.Where(e => e.StartsWith("open ")));

                screen = app.Do("tap Completed Activities");
                Assert.StartsWith("== DORDERELCompletedActivitesPage", screen);
                Assert.Contains("row 3: Coaching call | " + DateTime.Today.AddDays(-15).ToString("MM/dd/yyyy"), screen);
                // "back" is the system back command rather than a Back button tap, and it must
                // return to the programme page.
                Assert.StartsWith("== DORDERELPage", app.Do("back"));
            }
        }

        // 1 took part, 2 did not, 3 at risk, anything else no icon; the server's months replace the defaults.
        [Fact]
        public void EachMonthTileShowsTheIconOfItsStatus()
        {
            using (var app = SignedIn())
            {
                // The twelve statuses are oldest first, so index 0 is the month eleven months ago.
                // With 2, 3, 1, 0 the first four tiles get the not-taken-part, at-risk, took-part
                // and no-icon images.
                app.Server.Store.Member(1001)["Dorderel"]["MonthStatuses"] = new JsonArray(2, 3, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1);

                var tiles = Tiles(app.Do("tap Go to DORDEREL"));

                // Eleven months back is the month tile 0 must carry.
                var first = DateTime.Today.AddMonths(-11);
                Assert.Equal(new[] { "ic_crossoutmark.png", "ic_danger.png", "ic_checked.png", "" }, tiles.Take(4).Select(t => t.Split(':')[1]));
                Assert.Equal(first.ToString("MMM", CultureInfo.InvariantCulture), tiles[0].Split(':')[0]);
            }
        }

        [Fact]
        public void WithoutParticipationNoMonthIsDrawn()
        {
            using (var app = SignedIn())
            {
                // Removing the whole programme object must still draw the tools list, with no
                // month icons and no alert.
                app.Server.Store.Member(1001).Remove("Dorderel");

                var screen = app.Do("tap Go to DORDEREL");

                Assert.Contains("row 1: ic_dorderel.png | Contact a Coach", screen);
                Assert.DoesNotContain("ic_checked.png", screen);
                Assert.DoesNotContain("alert", string.Join("\n", app.Events));
            }
        }

        [Fact]
        public void TheRxComparisonTileAndMenuItemOpenTheCleverRxTool()
        {
            using (var app = SignedIn())
            {
                app.Do("tap Rx Comparison");
                app.Do("tap Menu");
                app.Do("tap Rx Comparison");

                var opened = app.Events.Where(e => e.StartsWith("open ")).ToList();
                // The dashboard tile and the menu entry each record one open event.
                Assert.Equal(2, opened.Count);
                // Only the prefix up to the trailing & is compared; whatever follows it in the
                // link is not checked.
                Assert.All(opened, e => Assert.StartsWith("open https://cleverrx.com/clx/index.html?groupCode=1227&memberId=1000&", e));
            }
        }

        // The clients of the pages no navigation opens: GoodRx through the member API, CleverRx through its service.
        [Fact]
        public void TheRxPriceClientsGetPrices()
        {
            using (var app = SignedIn())
            {
                // The client is built with the app's base URL and the signed-in token, and .Result
                // blocks until each async call finishes. Generic and brand searches for the same
                // drug and ZIP must both return price rows.
                var goodRx = new RxCompareClient(APIHelper._baseUrl, (string)Property("Access_Token"));
                var generic = goodRx.GetRxComparisonResults("atorvastatin", false, "33901").Result;
                var brand = goodRx.GetRxComparisonResults("atorvastatin", true, "33901").Result;
                Assert.NotEmpty(generic.Data.PriceDetail);
                Assert.NotEmpty(brand.Data.PriceDetail);

                var cleverRx = new CleverRxClient();
                // The client is authorized first. The first search hit is then expanded into its
                // structure, and an NDC for a 10mg tablet is chosen from it.
                cleverRx.AuthorizeClient();
                var drug = cleverRx.SearchDrugStructure(cleverRx.SearchDrug("atorv").results.First());
                var prices = cleverRx.PriceDrug(new CleverRXDrugPriceRequest
                {
                    ndc = drug.CalculateNDC(true, "tablet", "10mg"),
                    zipcode = "33901",
                    quantity = 30,
                    forceBranded = false
                });
                // The test expects exactly two price entries for this request.
                Assert.Equal(2, prices.prices.Count());
            }
        }
    }
}
