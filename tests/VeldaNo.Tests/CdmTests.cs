/*
 * Checks the Chronic Disease Management page: biometrics with More and Less, expandable disease
 * panels with their links, the Health Care Index bar, and the offline warning. OnCdmPage signs in
 * a returning device and opens the page from the menu, after optionally removing the index from
 * the stored document. BarFill reads the bar's fill height from the live page. Each test disposes
 * its AppDriver, and the bar test builds two in turn.
 */
using System.Linq;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    public class CdmTests
    {
        // John Smith (two chronic diseases) on the Chronic Disease Management page, opened from the menu.
        private static AppDriver OnCdmPage(out string screen, bool withIndex = true)
        {
            // The index is removed from the stored document before sign-in, so the app loads the
            // document without it.
            var app = new AppDriver();
            if (!withIndex)
            {
                app.Server.Store.Member(1001)["Document"]["BiometricData"]["HCI"] = null;
            }
            ReturningDevice();
            SignIn(app, "jsmith", "Summer2024!");
            app.Do("tap Menu");
            screen = app.Do("tap Chronic Disease Management");
            return app;
        }

        // The height of the Health Care Index bar's fill, out of the bar's.
        private static double BarFill()
        {
            // HeightRequest is read inside UiThread.Invoke, and the lambda writes it into the
            // captured local fill.
            double fill = 0;
            UiThread.Invoke(() => fill = ((HealthAndWellnessPage)MasterDetPage.MDPage.Detail).FindByName<StackLayout>("slBarDetails").HeightRequest);
            return fill;
        }

        [Fact]
        public void TheCdmPageShowsTheBiometricsAndTheDiseases()
        {
            using (var app = OnCdmPage(out var screen))
            {
                Assert.StartsWith("== HealthAndWellnessPage", screen);
                // Height stays hidden until More is tapped, and More then relabels itself Less.
                Assert.Contains("label \"BMI\"\nlabel \"27.4\"", screen);
                Assert.Contains("label #lblBarDetails \"720\"", screen);
                Assert.Contains("label #lblHCIDetails \"Health Care Index\"", screen);
                Assert.DoesNotContain("5'10''", screen);

                screen = app.Do("tap More");
                Assert.Contains("label \"Height\"\nlabel \"5'10''\"", screen);
                Assert.Contains("label #lblMoreDetails \"Less\"", screen);
                Assert.DoesNotContain("5'10''", app.Do("tap Less"));

                screen = app.Do("tap Type 2 Diabetes");
                // Expanding one disease shows its advice and an up arrow, while the other disease
                // stays collapsed.
                Assert.Contains("label \"Type 2 Diabetes\" (tap)\nimage \"ic_up_arrow_24.png\" (tap)\nlabel \"Keep your blood sugar in range", screen);
                Assert.DoesNotContain("Check your blood pressure", screen);
                app.Do("tap Learn More");
                // A second tap collapses the panel, hiding Learn More again.
                Assert.DoesNotContain("Learn More", app.Do("tap Type 2 Diabetes"));
                app.Do("tap Contact a Coach");
                // Learn More opens the disease link and Contact a Coach dials a number, and both
                // are recorded as open events in that order.
                Assert.Equal(new[] { "open https://healthguide.example/diabetes", "open tel:18005550199" }, app.Events.Where(e => e.StartsWith("open ")));
            }
        }

        // The bar fills its 150 in proportion to the index out of 1000; without an index it is hidden and the page says what CDM is.
        [Fact]
        public void TheHealthCareIndexBarFollowsTheIndex()
        {
            using (var app = OnCdmPage(out var screen))
            {
                // An index of 720 fills 150 × 720 / 1000 = 108 of the bar, compared to three
                // decimal places.
                Assert.Equal(108, BarFill(), 3);
            }
            using (var app = OnCdmPage(out var screen, withIndex: false))
            {
                // Without an index the bar's label is gone, the description shows the about-CDM
                // text, and the fill is zero.
                Assert.DoesNotContain("lblBarDetails", screen);
                Assert.Contains("label #lblHCIDetails \"" + VeldaNo.Helpers.StringHelper._aboutCDMString + "\"", screen);
                Assert.Equal(0, BarFill());
            }
        }

        // Without a network the page warns, and its busy bar goes off.
        [Fact]
        public void OfflineThePageWarnsAndIsNoLongerBusy()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                app.Do("tap Menu");
                app.Do("network off");
                // The network is turned off before the page opens, so the warning shows over the
                // page on arrival.
                Assert.Contains("-- alert: Warning --\nNo internet connection.", app.Do("tap Chronic Disease Management"));

                var screen = app.Do("answer OK");
                Assert.StartsWith("== HealthAndWellnessPage", screen);
                Assert.DoesNotContain("\nbusy\n", screen);
            }
        }

        // A disease whose link is empty: Learn More shows the error.
        [Fact]
        public void ALearnMoreWithoutALinkShowsTheError()
        {
            using (var app = new AppDriver())
            {
                // Clears the link of the second chronic disease before sign-in.
                app.Server.Store.Member(1001)["Document"]["BiometricData"]["ChronicDiseases"][1]["ChronicIllnessLink"] = "";
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                app.Do("tap Menu");
                app.Do("tap Chronic Disease Management");
                app.Do("tap Hypertension");

                Assert.Contains("-- alert: ZENRAVIA-EZ Health Guide --\nSomething went wrong.", app.Do("tap Learn More"));
                // The error alert replaces both the crash and the attempt to open an empty link.
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed") || e.StartsWith("open "));
            }
        }
    }
}
