/*
 * Checks the Benefits pages: the members tab with each covered member's active plans and details,
 * the documents tab with its PDF viewer, the storage-permission prompt, and the offline warning.
 * Most tests start from IdCardsTests.SignedIn. Expected dates are computed relative to today,
 * matching the seeded plan dates, so the printed rows can be compared exactly.
 */
using System;
using System.Net.Http;
using System.Text;
using VeldaNo.Cache;
using VeldaNo.Models;
using Xunit;

namespace VeldaNo.Tests
{
    public class BenefitsTests
    {
        [Fact]
        public void TheMembersTabListsEachCoveredMemberWithActivePlansAndOpensTheirDetails()
        {
            using (var app = IdCardsTests.SignedIn("Benefits", "Jacob Smith"))
            {
                // Dates print as MM/dd/yyyy; a plan that opened 400 days ago and has no term date
                // shows "---" in the term column.
                var opened = DateTime.Today.AddDays(-400).ToString("MM/dd/yyyy");
                var screen = app.Screen;
                Assert.StartsWith("== MyBenefitsMembersPage", screen);
                Assert.Contains("group: plan.png | John Smith | Details | ic_white_right_arrow.png | Effective Date | Term Date\n"
                    + "    button \"Details\"\n    button \"ic_white_right_arrow.png\"\n"
                    + "  row 1: Medical PPO | " + opened + " | ---\n"
                    + "  row 2: DORDEREL | " + opened + " | " + DateTime.Today.AddDays(330).ToString("MM/dd/yyyy") + "\n"
                    + "  group: plan.png | Eliza Smith", screen);
                Assert.Contains("group: plan.png | Jacob Smith", screen);
                // Emma's coverage and John's dental plan have ended.
                Assert.DoesNotContain("Emma", screen);
                Assert.DoesNotContain("Dental", screen);

                // Details opens the first member group, whose details page lists the address
                // lines.
                screen = app.Do("tap Details");
                Assert.StartsWith("== MyBenefitMembersDetailPage", screen);
                Assert.Contains("label \"John Smith\"\nlabel \"Street 1\"\nlabel \"12 Harbor Lane\"", screen);
            }
        }

        [Fact]
        public void WithoutANetworkTheBenefitsPageWarnsAndIsNotLeftBusy()
        {
            using (var app = new AppDriver())
            {
                SignInTests.ReturningDevice();
                SignInTests.SignIn(app, "jsmith", "Summer2024!");
                // Waiting for the member ID means the dashboard has loaded and cached the member
                // document before the network goes off.
                ClaimsTests.Until(app, "label #lblMemberID \"VN1001001\"");
                app.Do("network off");
                // Five minutes on, the member document kept since the dashboard has expired.
                CacheDictionary<string, MasterMemberModel>.Remove("GetMemberDocument_1001");
                app.Do("tap Benefits");
                // The warning appears instead of the page data, and the app must not crash on the
                // missing document.
                ClaimsTests.Until(app, "No internet connection.");
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed"));
                Assert.DoesNotContain("busy", app.Do("answer OK"));
            }
        }

        [Fact]
        public void TheDocumentsTabListsTheCurrentPlansDocumentsAndOpensOneAsAPdf()
        {
            using (var app = IdCardsTests.SignedIn("Benefits", "Jacob Smith"))
            {
                app.Do("tap Documents");
                var screen = ClaimsTests.Until(app, "DORDEREL Program Guide");
                // Documents are grouped by plan, with the plan number and icon in each group
                // heading; the ended dental plan's number is absent.
                Assert.Contains("group: Medical PPO | Plan Number | PPO 200 | np_medical.png\n"
                    + "  row 1: ic_claim_number.png | Summary of Benefits and Coverage\n"
                    + "  row 2: ic_claim_number.png | Prescription Drug List\n"
                    + "  group: DORDEREL | Plan Number | DRD-100 | ic_health_and_wellness.png\n"
                    + "  row 3: ic_claim_number.png | DORDEREL Program Guide\n", screen);
                Assert.DoesNotContain("DNT 50", screen);

                screen = app.Do("tap Prescription Drug List");
                // The PDF page opens a webview on the server's file URL for document 502.
                var url = app.Server.BaseUrl + "/api/PlanDocuments/File/502";
                Assert.StartsWith("== PDFPage", screen);
                Assert.Contains("webview #pdfView (pdf) " + url + "\n", screen);
                // Latin1 maps each byte to one character, so the PDF header and its text operator
                // can be searched as a string.
                var pdf = Encoding.Latin1.GetString(new HttpClient().GetByteArrayAsync(url).Result);
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("(Prescription Drug List) Tj", pdf);

                // The same document opens again after coming back.
                app.Do("back");
                Assert.StartsWith("== PDFPage", app.Do("tap Prescription Drug List"));
            }
        }

        [Fact]
        public void WithoutStoragePermissionTheDocumentAsksForItFirst()
        {
            using (var app = IdCardsTests.SignedIn("Benefits", "Jacob Smith"))
            {
                app.Do("tap Documents");
                ClaimsTests.Until(app, "DORDEREL Program Guide");
                // With storage denied, opening a document shows the permission alert instead of
                // the PDF.
                app.Do("permission storage denied");
                Assert.Contains("To view EOBs and Documents please enable local storage permissions.", app.Do("tap DORDEREL Program Guide"));

                // The member allows storage when the app asks after the alert.
                app.Do("permission storage granted");
                // Answering the alert leaves the benefits page in place, and the next tap opens
                // document 601 because storage is now granted.
                Assert.StartsWith("== MyBenefitsMembersPage", app.Do("answer OK"));
                Assert.Contains("webview #pdfView (pdf) " + app.Server.BaseUrl + "/api/PlanDocuments/File/601\n", app.Do("tap DORDEREL Program Guide"));
            }
        }
    }
}
