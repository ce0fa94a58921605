/*
 * Verifies the network links page. Each row opens its link in the browser, and these show up as
 * "open …" events in tap order. A group with no links shows the no-records label and no rows.
 */
using System.Linq;
using Xunit;

namespace VeldaNo.Tests
{
    public class NetworksTests
    {
        [Fact]
        public void EachNetworkLinkOpensInTheBrowser()
        {
            using (var app = IdCardsTests.SignedIn("Network Links", "row 2:"))
            {
                var screen = app.Screen;
                Assert.Contains("row 1: link_icon.png | Find a PPO provider\n  row 2: link_icon.png | Find a pharmacy\n", screen);
                Assert.DoesNotContain("No network links found.", screen);

                app.Do("tap Find a pharmacy");
                app.Do("tap Find a PPO provider");
                app.Do("tap Find a pharmacy");
                // Each tap opens its link again, even a repeated one, and the events are compared
                // in order after filtering to "open " entries.
                Assert.Equal(new[] { "open https://providers.example/pharmacy", "open https://providers.example/ppo", "open https://providers.example/pharmacy" },
                    app.Events.Where(e => e.StartsWith("open ")));
            }
        }

        [Fact]
        public void AMemberWithoutLinksSeesTheNoRecordsLabel()
        {
            using (var app = new AppDriver())
            {
                // Removing the signed-in member's group entry before sign-in leaves the page with
                // nothing to list.
                app.Server.Store.Data["networkLinks"].AsObject().Remove("G5001");
                SignInTests.ReturningDevice();
                SignInTests.SignIn(app, "jsmith", "Summer2024!");

                app.Do("tap Network Links");
                // The label is awaited because the list loads after the page opens.
                var screen = ClaimsTests.Until(app, "label #lblNoRecordsFound \"No network links found.\"");
                Assert.StartsWith("== NetworksPage", screen);
                Assert.DoesNotContain("row 1:", screen);
            }
        }
    }
}
