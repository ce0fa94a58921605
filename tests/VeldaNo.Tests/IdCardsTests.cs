/*
 * Drives the virtual ID card page end to end through AppDriver's text commands. It asserts on the
 * rendered screen text and on the fake server's outbox. Most tests start from SignedIn, which
 * signs the seeded subscriber in on a known device, taps a dashboard item and waits for a given
 * text, so the cards have loaded before anything is checked. A card row reads as its buttons, then
 * the image caption, then Flip Over. The caption carries the member number, card index and face,
 * which is how flips and member switches are observed. Tests that edit the seeded store do so
 * before signing in.
 */
using System.Linq;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    public class IdCardsTests
    {
        // John Smith (a subscriber with a spouse and children) signed in on a known device, after
        // the given tap on the dashboard, once the page shows the given text.
        internal static AppDriver SignedIn(string tap, string shown)
        {
            // The driver is returned undisposed, so each caller owns it and wraps it in using.
            var app = new AppDriver();
            // Marking the device as known before SignIn lets the sign-in reach the dashboard
            // without the walkthrough that ShellTests' own SignedIn has to tap through.
            ReturningDevice();
            SignIn(app, "jsmith", "Summer2024!");
            app.Do("tap " + tap);
            // Until's result is also used as the screen elsewhere, so callers go on from the page
            // once the awaited text is there rather than from the screen right after the tap.
            ClaimsTests.Until(app, shown);
            return app;
        }

        [Fact]
        public void TheCardsOfTheCurrentCoverageShowFrontUpAndEnlarge()
        {
            // "row 1: New Card" is the start of the first row, so the wait ends once at least one
            // card is listed.
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                var screen = app.Screen;
                // Every screen dump begins with "== " and the page name, which is how the tests
                // check which page is in front.
                Assert.StartsWith("== VirtualIDCardsPage", screen);
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001001 card 1 front) | Flip Over", screen);
                Assert.Contains("row 2: New Card | Email | Fax | (VN1001001 card 2 front) | Flip Over", screen);
                // Emma's coverage has ended.
                Assert.Contains("picker #pickerEnrolleeFilter \"John Smith\" [] of [John Smith] [Eliza Smith] [Jacob Smith]\n", screen);

                // Tapping a card's image opens it enlarged on the face the row shows, here front;
                // btnenlarge then turns the enlarged card over to its back.
                screen = app.Do("tap row 2: (VN1001001 card 2 front)");
                Assert.Contains("image #imgEnlarged \"(VN1001001 card 2 front)\"", screen);
                Assert.Contains("image #imgEnlarged \"(VN1001001 card 2 back)\"", app.Do("tap btnenlarge"));
                // The enlarged image still looks up John's cards, which the switch drops: it shows no picture.
                screen = app.Do("pick pickerEnrolleeFilter Eliza Smith");
                // Picking another covered member reloads the rows with her cards while the
                // enlarged view stays open.
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001002 card 1 front)", screen);
                Assert.Contains("image #imgEnlarged\n", screen);
                // Close removes the enlarged image from the screen altogether.
                Assert.DoesNotContain("imgEnlarged", app.Do("tap Close"));
            }
        }

        [Fact]
        public void FlippingTurnsOnlyThePressedCardAndBackAgain()
        {
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                // Flip Over turns only its own row: row 1 keeps its front while row 2 shows its
                // back.
                var screen = app.Do("tap row 2: Flip Over");
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001001 card 1 front)", screen);
                Assert.Contains("row 2: New Card | Email | Fax | (VN1001001 card 2 back)", screen);

                // A second tap brings row 2 back to its front, so each Flip Over toggles the face.
                screen = app.Do("tap row 2: Flip Over");
                Assert.Contains("row 2: New Card | Email | Fax | (VN1001001 card 2 front)", screen);

                // The enlarged card opens on the face the card shows, and the first flip turns it.
                app.Do("tap row 1: Flip Over");
                Assert.Contains("image #imgEnlarged \"(VN1001001 card 1 back)\"", app.Do("tap row 1: (VN1001001 card 1 back)"));
                Assert.Contains("image #imgEnlarged \"(VN1001001 card 1 front)\"", app.Do("tap btnenlarge"));
            }
        }

        [Fact]
        public void TheFamilyMemberPickerShowsTheirCardsOrNone()
        {
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                // Picking a member replaces every row with that member's cards, so no caption with
                // the subscriber's number is left.
                var screen = app.Do("pick pickerEnrolleeFilter Eliza Smith");
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001002 card 1 front)", screen);
                Assert.DoesNotContain("VN1001001", screen);

                // Eliza's card has no back: the card hides until it is flipped to its front again.
                Assert.Contains("row 1: New Card | Email | Fax | Flip Over", app.Do("tap Flip Over"));
                // The second flip shows the front image again in the same row.
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001002 card 1 front)", app.Do("tap Flip Over"));

                // A member with no cards gets the empty label, no rows and no alert, so an empty
                // list is not treated as an error.
                screen = app.Do("pick pickerEnrolleeFilter Jacob Smith");
                Assert.Contains("label \"No ID cards found.\"", screen);
                Assert.DoesNotContain("row 1:", screen);
                Assert.DoesNotContain("-- alert", screen);
            }
        }

        [Fact]
        public void AMemberSharingThePlansNumberShowsHerCardsWhenPicked()
        {
            // Built by hand rather than with SignedIn because the store must be edited before
            // sign-in loads the member data.
            using (var app = new AppDriver())
            {
                // On the medical plan Eliza has no number of her own, so she shares the plan's, John's.
                Server.Store.CoveredMembers(app.Server.Store.Member(1001)).First(c => (int)c["MemberId"] == 1002)["IndividualMemberNumber"] = null;
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                // Waiting for the member number keeps the dashboard open until its data has loaded
                // before the ID card page is opened.
                ClaimsTests.Until(app, "label #lblMemberID \"VN1001001\"");
                app.Do("tap ID Card");
                ClaimsTests.Until(app, "row 1: New Card");

                app.Do("pick pickerEnrolleeFilter Eliza Smith");
                // With the shared number her list holds the plan's cards first and her own after,
                // so her first card sits in row 3 and the plan's card 1 in row 1.
                var screen = ClaimsTests.Until(app, "row 3: New Card | Email | Fax | (VN1001002 card 1 front)");
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001001 card 1 front)", screen);
            }
        }

        [Fact]
        public void WithoutANetworkTheCardsPageReportsItAndIsNotLeftBusy()
        {
            using (var app = new AppDriver())
            {
                ReturningDevice();
                SignIn(app, "jsmith", "Summer2024!");
                ClaimsTests.Until(app, "label #lblMemberID \"VN1001001\"");
                // The network goes off only after the dashboard has loaded, so the request that
                // fails is the ID card page's own.
                app.Do("network off");
                app.Do("tap ID Card");
                ClaimsTests.Until(app, "Something went wrong.");
                // Dismissing the alert must leave the cards page in front with its busy indicator
                // gone, and "busy" being absent from the screen text is how that is checked.
                var screen = app.Do("answer OK");
                Assert.StartsWith("== VirtualIDCardsPage", screen);
                Assert.DoesNotContain("busy", screen);
            }
        }

        [Fact]
        public void AnEmailedAndAFaxedCardReachTheOutbox()
        {
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                // Email opens a prompt titled for the destination, and Send returns to the cards
                // page.
                Assert.Contains("label #lblTitle \"Email the ID card to:\"", app.Do("tap row 2: Email"));
                app.Do("type entryInput john.smith@mail.example");
                Assert.StartsWith("== VirtualIDCardsPage", app.Do("tap Send"));

                app.Do("tap row 1: Fax");
                app.Do("type entryInput 2395550199");
                app.Do("tap Send");

                // Assert.Collection checks both count and order: exactly two messages, the e-mail
                // first. Each body names the card of the row whose button was tapped, so row 2
                // gives card 2 and row 1 gives card 1.
                Assert.Collection(app.Server.Outbox,
                    m => Assert.Equal(("IdCardEmail", "john.smith@mail.example", "ID card 2 of member number VN1001001, front and back."), (m.Kind, m.To, m.Body)),
                    m => Assert.Equal(("IdCardFax", "2395550199", "ID card 1 of member number VN1001001, front and back."), (m.Kind, m.To, m.Body)));
            }
        }

        [Fact]
        public void AnEmptyAddressWarnsAndCancelSendsNothing()
        {
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                app.Do("tap row 1: Email");
                // Send with an empty entry keeps the prompt open and shows the validation label
                // instead of sending.
                Assert.Contains("label #lblValidation \"Please enter a value.\"", app.Do("tap Send"));
                app.Do("type entryInput john.smith@mail.example");
                // Cancel after a valid address was typed still sends nothing and returns to the
                // page.
                Assert.StartsWith("== VirtualIDCardsPage", app.Do("tap Cancel"));

                app.Do("tap row 1: Fax");
                Assert.Contains("label #lblValidation \"Please enter a value.\"", app.Do("tap Send"));
                app.Do("type entryInput 2395550199");
                app.Do("tap Cancel");

                // Neither prompt queued a message, even though both had a value typed before
                // Cancel.
                Assert.Empty(app.Server.Outbox);
            }
        }

        [Fact]
        public void ANewCardIsMailedOnlyAfterConfirmation()
        {
            using (var app = SignedIn("ID Card", "row 1: New Card"))
            {
                // Flipping first lets the test show that cancelling the request brings the row
                // back to its front.
                app.Do("tap row 1: Flip Over");
                Assert.Contains("Would you like a new ID card mailed to the address on file?", app.Do("tap row 1: New Card"));
                var screen = app.Do("answer Cancel");
                Assert.Empty(app.Server.Outbox);
                // The cards are shown again front side up.
                Assert.Contains("row 1: New Card | Email | Fax | (VN1001001 card 1 front)", screen);

                app.Do("tap row 1: New Card");
                // The confirmation shows a short form of the address, while the queued request
                // goes to the full name and mailing address with unit, state and ZIP.
                Assert.Contains("A new ID card will be mailed to 12 Harbor Lane, Fort Myers.", app.Do("answer OK"));
                var request = Assert.Single(app.Server.Outbox);
                Assert.Equal(("IdCardRequest", "John Smith, 12 Harbor Lane Apt 4, Fort Myers, FL 33901"), (request.Kind, request.To));
                // Crash logs appear in the events as "crash log …", and none may follow the
                // request.
                Assert.DoesNotContain(app.Events, e => e.StartsWith("crash log"));
            }
        }
    }
}
