/*
 * Checks the Accumulators page, which lists deductible and out-of-pocket progress for each
 * enrollee or for the whole family. It also checks the two filter checkboxes, enrollees with no
 * data, and the offline case. Pages are opened with the sign-in and waiting helpers from
 * ClaimsTests and SignInTests. Rows are compared as whole printed blocks, so group order, row
 * numbering and money formatting all count.
 */
using System.Linq;
using System.Text.Json.Nodes;
using VeldaNo.Cache;
using VeldaNo.Models;
using Xunit;

namespace VeldaNo.Tests
{
    public class AccumulatorsTests
    {
        [Fact]
        public void TheMemberSeesEachEnrolleesAccumulatorsAndTheFamilys()
        {
            using (var app = ClaimsTests.SignedIn("Accumulators"))
            {
                var screen = ClaimsTests.Until(app, "group: plan.png | John Smith");

                // The percentages are cut, not rounded: 850 of 1500 is 56.7 but shows 56%, and 400
                // of 1500 is 26.7 but shows 26%.
                Assert.Contains("group: plan.png | John Smith\n"
                    + "  row 1: Individual Deductible | progress 56% | Deductible | $850.00 | of | $1500.00\n"
                    + "  row 2: Individual Out Of Pocket | progress 33% | Out Of Pocket | $1320.50 | of | $4000.00\n"
                    + "  group: plan.png | Eliza Smith\n"
                    + "  row 3: Individual Deductible | progress 26% | Deductible | $400.00 | of | $1500.00\n", screen);

                // Choosing Family in the picker replaces the enrollee groups with a single family
                // group.
                app.Do("pick pickerAccumulator Family");
                ClaimsTests.Until(app, "group: plan.png | Family");

                // The family deductible of 1250.00 equals the two enrollee deductibles, 850 + 400,
                // and 1250 of 3000 is 41.7, shown as 41%.
                Assert.Contains("group: plan.png | Family\n"
                    + "  row 1: Family Deductible | progress 41% | Deductible | $1250.00 | of | $3000.00\n"
                    + "  row 2: Family Out Of Pocket | progress 21% | Out Of Pocket | $1720.50 | of | $8000.00\n"
                    + "  row 3: Dental Annual Maximum | progress 30% | Deductible | $300.00 | of | $1000.00\n", app.Screen);
                Assert.DoesNotContain("group: plan.png | John Smith", app.Screen);
            }
        }

        [Fact]
        public void TheDeductibleAndOutOfPocketFiltersAreNeverBothOff()
        {
            using (var app = ClaimsTests.SignedIn("Accumulators"))
            {
                ClaimsTests.Until(app, "Individual Out Of Pocket");

                // Unchecking Deductible hides its rows and leaves only the out-of-pocket rows.
                var screen = app.Do("tap checkboxDeductible");
                Assert.Contains("button #checkboxDeductible \"unchecked.png\"", screen);
                Assert.Contains("Individual Out Of Pocket", screen);
                Assert.DoesNotContain("Individual Deductible", screen);

                // Tapping the only filter still on leaves it checked, so at least one kind of row
                // always shows.
                screen = app.Do("tap checkboxOutOfPocket");
                Assert.Contains("button #checkboxOutOfPocket \"checked.png\"", screen);
                Assert.Contains("Individual Out Of Pocket", screen);

                // With Deductible back on, Out Of Pocket can be turned off, and only deductible
                // rows remain.
                app.Do("tap checkboxDeductible");
                screen = app.Do("tap checkboxOutOfPocket");
                Assert.Contains("button #checkboxOutOfPocket \"unchecked.png\"", screen);
                Assert.Contains("Individual Deductible", screen);
                Assert.DoesNotContain("Individual Out Of Pocket", screen);

                // Turning Out Of Pocket back on shows both kinds of row again.
                screen = app.Do("tap checkboxOutOfPocket");
                Assert.Contains("Individual Deductible", screen);
                Assert.Contains("Individual Out Of Pocket", screen);
            }
        }

        // The plan has family totals, but no enrollee has accumulators of their own.
        [Fact]
        public void AllEnrolleesWithoutAccumulatorsShowNoFamilyTotals()
        {
            using (var app = new AppDriver())
            {
                // Empties the accumulators of every covered member in every plan of the stored
                // document, before sign-in, so the server serves the emptied data.
                foreach (var member in app.Server.Store.Member(1001)["Document"]["Plan"].AsArray().SelectMany(p => p["CoveredMember"].AsArray()))
                {
                    member["Accumulators"] = new JsonArray();
                }
                SignInTests.ReturningDevice();
                SignInTests.SignIn(app, "jsmith", "Summer2024!");
                ClaimsTests.Until(app, "== DashboardPage");
                // Family totals still show, because the plan keeps them even though no enrollee
                // has any accumulators.
                app.Do("tap Accumulators");
                app.Do("pick pickerAccumulator Family");
                ClaimsTests.Until(app, "Family Deductible");

                // Going back to All Enrollees must drop the family rows and clear the busy bar,
                // although there are no enrollee rows to show.
                var screen = app.Do("pick pickerAccumulator All Enrollees");

                Assert.DoesNotContain("Family Deductible", screen);
                Assert.DoesNotContain("\nbusy", screen);
            }
        }

        [Fact]
        public void OfflineThePickerStopsTheBusyBar()
        {
            using (var app = ClaimsTests.SignedIn("Accumulators"))
            {
                ClaimsTests.Until(app, "group: plan.png | John Smith");
                // The cached member document is removed so that the picker has to reach the
                // network; a cached copy would otherwise load even with the network off.
                app.Do("network off");
                CacheDictionary<string, MasterMemberModel>.Remove("GetMemberDocument_1001");

                app.Do("pick pickerAccumulator Family");

                // The alert is read from Events, which records what the device showed besides the
                // page.
                Assert.Contains("alert \"Warning\": No internet connection. [OK]", app.Events);
                Assert.DoesNotContain("\nbusy", app.Do("answer OK"));
            }
        }
    }
}
