/*
 * Checks the message center through the driver: the list order and unread marks, the read flag
 * written back to the fake server's store, the dashboard badge, and delete confirmation. IsRead
 * reads the stored flag rather than the screen.
 */
using System.Linq;
using Xunit;

namespace VeldaNo.Tests
{
    public class MessagesTests
    {
        private static bool IsRead(AppDriver app, string messageId)
        {
            // Finds member 1001's message by id in the server's JSON store, and First throws if
            // either is missing, which fails the test.
            return (bool)app.Server.Store.Data["members"].AsArray().First(m => (int)m["MasterId"] == 1001)["Messages"].AsArray()
                .First(m => (string)m["MessageId"] == messageId)["IsRead"];
        }

        [Fact]
        public void MessagesShowNewestFirstAndOpeningOneMarksItRead()
        {
            using (var app = IdCardsTests.SignedIn("Messages", "row 3:"))
            {
                var screen = app.Screen;
                Assert.StartsWith("== MessageCenterPage", screen);
                // Only lines starting with two spaces and "row " are list rows.
                var rows = screen.Split('\n').Where(l => l.StartsWith("  row ")).ToList();
                Assert.Equal(3, rows.Count);
                Assert.StartsWith("  row 1: Your new ID card | UNREAD |", rows[0]);
                Assert.StartsWith("  row 2: DORDEREL reminder | UNREAD |", rows[1]);
                Assert.StartsWith("  row 3: Claim processed |", rows[2]);

                screen = app.Do("tap DORDEREL reminder");
                // Once opened, the row shows the message date, six days ago for this message, in
                // place of the UNREAD mark.
                Assert.Contains("row 2: DORDEREL reminder | " + System.DateTime.Today.AddDays(-6).ToString("MM/dd/yyyy"), screen);
                // Only the opened message, msg-1001-2, is marked read, while msg-1001-1 stays
                // unread.
                Assert.True(IsRead(app, "msg-1001-2"));
                Assert.False(IsRead(app, "msg-1001-1"));

                // The dashboard's badge counts the one unread message left.
                Assert.Contains("button \"Messages\"\nimage \"badge.png\"\nlabel \"1\"\n", app.Do("back"));
            }
        }

        [Fact]
        public void DeletingAMessageNeedsConfirmation()
        {
            using (var app = IdCardsTests.SignedIn("Messages", "row 3:"))
            {
                Assert.Contains("Are you sure you want to delete this?", app.Do("tap row 3: delete_icon"));
                // Answering No keeps the row on screen.
                Assert.Contains("Claim processed", app.Do("answer No"));

                app.Do("tap row 3: delete_icon");
                Assert.DoesNotContain("Claim processed", app.Do("answer Yes"));
                // After Yes the message is gone from both the screen and the server's store.
                Assert.DoesNotContain(app.Server.Store.Data["members"].AsArray().First(m => (int)m["MasterId"] == 1001)["Messages"].AsArray(),
                    m => (string)m["MessageId"] == "msg-1001-3");
            }
        }
    }
}
