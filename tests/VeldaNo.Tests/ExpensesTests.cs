/*
 * Exercises the medical expense list against the member record on the fake server. The tests reuse
 * the claims tests' sign-in with the expenses tile and wait for the two seeded expenses. They then
 * add, sort, validate, delete and attach pictures, checking both the screen text and the server's
 * Expenses array. Photo writes a small file for the picture commands, Fill opens the add form with
 * a doctor and an amount, and Rows pulls doctor names from the list in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace VeldaNo.Tests
{
    public class ExpensesTests
    {
        static JsonArray Expenses(AppDriver app)
        {
            // Reads the server's stored array each time it is called, so counts taken after an
            // action show what was actually saved or deleted.
            return app.Server.Store.Member(1001)["Expenses"].AsArray();
        }

        static string Photo()
        {
            // The process ID in the name keeps separate test processes from sharing a file, and
            // each call overwrites the same file with four fixed bytes.
            var file = Path.Combine(Path.GetTempPath(), "veldano-receipt-" + Environment.ProcessId + ".jpg");
            File.WriteAllBytes(file, new byte[] { 0xff, 0xd8, 0xff, 0xe0 });
            return file;
        }

        static void Fill(AppDriver app, string doctor, string amount)
        {
            // Opens the add form and fills in only the doctor and amount. The amount is typed
            // exactly as given, so callers can pass malformed numbers.
            app.Do("tap btnAddExpense");
            app.Do("type doctorEntry " + doctor);
            app.Do("type ammountEntry " + amount);
        }

        [Fact]
        public void TheMemberAddsAnExpenseWithAPictureOpensItAndDeletesIt()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                var screen = ClaimsTests.Until(app, "Gulf Coast Imaging");
                // The two seeded rows each show the doctor, a Delete action and the date.
                Assert.Contains("row 1: Dr. Alvarez | Delete | Date |", screen);
                Assert.Contains("row 2: Gulf Coast Imaging | Delete | Date |", screen);

                var photo = Photo();
                // The amount is typed with a comma. The saved value 12.5 and the row's $12.5 show
                // that the comma is read as a decimal separator.
                Fill(app, "Dr. Who", "12,5");
                app.Do("photo " + photo);
                // The gallery button attaches the queued picture, and the preview shows the same
                // path.
                Assert.Contains("image #attachedImage \"" + photo + "\"", app.Do("tap imageButton"));
                app.Do("tap submitExpense");
                screen = ClaimsTests.Until(app, "Dr. Who");

                // The date is today's in M/d/yy form, and the amount is not padded to two
                // decimals.
                Assert.Contains("Dr. Who | Delete | Date | " + DateTime.Today.ToString("M/d/yy") + " | Amount | $12.5 | Tap to view", screen);
                var saved = Expenses(app).Single(e => (string)e["Doctor"] == "Dr. Who");
                Assert.Equal(12.5, (double)saved["Ammount"]);
                Assert.True((bool)saved["HasImage"]);
                // The saved record keeps the original file path along with the image flag.
                Assert.Equal(photo, (string)saved["ImagePath"]);

                screen = app.Do("tap Dr. Who");
                Assert.StartsWith("== ExpensesDetailPage", screen);
                Assert.Contains("image #attachedImage \"" + photo + "\"", screen);

                // Deleting from the details page asks for confirmation. Yes returns to the list,
                // and the server record is removed as well.
                app.Do("tap deleteButton");
                screen = app.Do("answer Yes");
                Assert.StartsWith("== ExpensesPage", screen);
                Assert.DoesNotContain("Dr. Who", ClaimsTests.Until(app, "Dr. Alvarez"));
                Assert.DoesNotContain(Expenses(app), e => (string)e["Doctor"] == "Dr. Who");
            }
        }

        [Fact]
        public void TheListSortsByDateDoctorOrAmount()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                ClaimsTests.Until(app, "Gulf Coast Imaging");
                Fill(app, "Bay Clinic", "80");
                // The new expense is backdated 30 days so it falls between the two seeded ones in
                // date order.
                app.Do("date dateEntry " + DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
                app.Do("tap submitExpense");
                ClaimsTests.Until(app, "Bay Clinic");

                // Date order, doctor order and amount order each give a different sequence.
                // Switching back to date must restore the first order.
                Assert.Equal(new[] { "Dr. Alvarez", "Bay Clinic", "Gulf Coast Imaging" }, Rows(app.Screen));
                app.Do("pick sortType Sort by Doctor");
                Assert.Equal(new[] { "Bay Clinic", "Dr. Alvarez", "Gulf Coast Imaging" }, Rows(app.Screen));
                app.Do("pick sortType Sort by Amount");
                Assert.Equal(new[] { "Gulf Coast Imaging", "Bay Clinic", "Dr. Alvarez" }, Rows(app.Screen));
                app.Do("pick sortType Sort by Date");
                Assert.Equal(new[] { "Dr. Alvarez", "Bay Clinic", "Gulf Coast Imaging" }, Rows(app.Screen));
            }
        }

        [Fact]
        public void TheAddFormNeedsADoctorAndANumberAmount()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                ClaimsTests.Until(app, "Gulf Coast Imaging");
                app.Do("tap btnAddExpense");
                // An empty form flags both fields with the same required message.
                var screen = app.Do("tap submitExpense");
                Assert.Contains("label #doctorEmpty \"This field is required\"", screen);
                Assert.Contains("label #ammountWrong \"This field is required\"", screen);

                app.Do("type doctorEntry Dr. Who");
                // A lone "." is not a number, so the amount error stays while the doctor error
                // clears. The server still holds only the two seeded expenses.
                app.Do("type ammountEntry .");
                screen = app.Do("tap submitExpense");
                Assert.DoesNotContain("label #doctorEmpty", screen);
                Assert.Contains("label #ammountWrong \"This field is required\"", screen);
                Assert.Equal(2, Expenses(app).Count);
            }
        }

        [Fact]
        public void DeletingFromTheListAsksForConfirmation()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                ClaimsTests.Until(app, "Gulf Coast Imaging");
                // The confirmation is the last event. Answering No must leave both server records
                // in place.
                app.Do("tap Delete");
                Assert.Contains("Are you sure you want to delete this?", app.Events.Last());
                app.Do("answer No");
                Assert.Equal(2, Expenses(app).Count);

                app.Do("tap Delete");
                app.Do("answer Yes");
                // Until waits for the remaining expense to move up to row 1, showing that the top
                // row was the one deleted.
                Assert.Equal(new[] { "Gulf Coast Imaging" }, Rows(ClaimsTests.Until(app, "row 1: Gulf Coast Imaging")));
                Assert.Equal("Gulf Coast Imaging", (string)Expenses(app).Single()["Doctor"]);
            }
        }

        [Fact]
        public void ACameraPictureIsAttachedAndACancelledCaptureAttachesNothing()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                ClaimsTests.Until(app, "Gulf Coast Imaging");
                Fill(app, "Camera Clinic", "30");
                // With no picture queued, the camera reports a cancelled capture and the preview
                // stays empty, so the saved expense has no image.
                var screen = app.Do("tap photoImageButton");
                Assert.Contains("camera returns nothing (cancelled)", app.Events);
                Assert.Contains("image #attachedImage \"\"", screen);
                app.Do("tap submitExpense");
                ClaimsTests.Until(app, "Camera Clinic");
                Assert.False((bool)Expenses(app).Single(e => (string)e["Doctor"] == "Camera Clinic")["HasImage"]);

                Fill(app, "Lens Lab", "40");
                app.Do("photo " + Photo());
                app.Do("tap photoImageButton");
                app.Do("tap submitExpense");
                ClaimsTests.Until(app, "Lens Lab");
                // The camera picture is stored as a new file under Pictures/MedicalExpenses with a
                // MedicalExpense- name, not at the temp path that was given.
                var path = (string)Expenses(app).Single(e => (string)e["Doctor"] == "Lens Lab")["ImagePath"];
                Assert.True(File.Exists(path));
                Assert.Contains("/Pictures/MedicalExpenses/MedicalExpense-", path);
            }
        }

        // A picture from the Download folder is outside the media store: nothing is attached, and the gallery still works.
        [Fact]
        public void APictureOutsideTheMediaStoreAttachesNothing()
        {
            using (var app = ClaimsTests.SignedIn("Medical Expenses"))
            {
                ClaimsTests.Until(app, "Gulf Coast Imaging");
                Fill(app, "Dr. Who", "12");
                // The picture is copied into the external storage's Download folder, and Copy
                // overwrites any file left by an earlier run.
                var download = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Download", "receipt.jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(download));
                File.Copy(Photo(), download, true);
                app.Do("photo " + download);
                // The preview stays empty and no crash is recorded.
                Assert.Contains("image #attachedImage \"\"", app.Do("tap imageButton"));
                Assert.DoesNotContain(app.Events, e => e.StartsWith("app crashed"));

                // A temp-folder picture then attaches normally, showing that the failed pick left
                // the gallery usable.
                var photo = Photo();
                app.Do("photo " + photo);
                Assert.Contains("image #attachedImage \"" + photo + "\"", app.Do("tap imageButton"));
            }
        }

        // The doctors of the list's rows, top to bottom.
        static string[] Rows(string screen)
        {
            // Keeps lines that start with "row " after leading spaces, takes the text after the
            // first ": " and cuts it at the first " | ". For example, "row 2: X | Delete | Date |"
            // gives X.
            return screen.Split('\n').Where(l => l.TrimStart().StartsWith("row ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Split(" | ")[0]).ToArray();
        }
    }
}
