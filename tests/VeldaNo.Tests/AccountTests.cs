/*
 * Drives the account screens through AppDriver: registration, forgotten username and password,
 * password change, profile and settings. Each test checks both the printed screen and the stub
 * server's store and outbox. Every test builds its own AppDriver inside a using block, which
 * resets the device and static caches and starts a fresh server; disposing it stops the server.
 * MemberDetails and NewAccount chain the two registration steps, and NewAccount expects the
 * create-username page to be open already. Each alert is answered before the test goes on, and
 * each answer returns the screen that follows it.
 */
using System.Linq;
using System.Net.Http;
using Xunit;
using static VeldaNo.Tests.SignInTests;

namespace VeldaNo.Tests
{
    public class AccountTests
    {
        // Registration step 1 with Peter Brown's member data (or the given SSN), on to step 2.
        private static string MemberDetails(AppDriver app, string ssn = "333445555")
        {
            // The first tap opens the registration page from the login page; the second tap at the
            // end submits step 1.
            app.Do("tap btnSignUp");
            app.Do("type entryGroupNumber G7002");
            app.Do("type entrySecurityNumber " + ssn);
            // The date command sets the date field from a yyyy-MM-dd value.
            app.Do("date entryDate 1975-07-04");
            app.Do("type entryLastName Brown");
            // Callers assert on the returned screen: CreateUsername when the member details pass
            // step 1, RegistrationPage with empty-field labels when they don't.
            return app.Do("tap btnSignUp");
        }

        /// <summary>
        /// Fills all four create-username fields and taps Register, returning the screen, which
        /// carries any alert text. Every call retypes each field, so values left over from a
        /// refused attempt never leak into the next one.
        /// </summary>
        private static string NewAccount(AppDriver app, string username, string password, string confirm, string email)
        {
            app.Do("type entryUsername " + username);
            app.Do("type entryPassword " + password);
            app.Do("type entryConfirmPassword " + confirm);
            app.Do("type entryEmail " + email);
            return app.Do("tap btnRegister");
        }

        /// <summary>
        /// Signs in the seeded user on a returning device and opens Settings from the menu. The
        /// returned screen is the Settings page, which the switch test reads directly.
        /// </summary>
        private static string Settings(AppDriver app)
        {
            ReturningDevice();
            SignIn(app, "jsmith", "Summer2024!");
            app.Do("tap Menu");
            return app.Do("tap Settings");
        }

        [Fact]
        public void RegistrationCreatesTheUserOfAMatchingMember()
        {
            using (var app = new AppDriver())
            {
                // The default security number matches a seeded member, so step 1 moves on to the
                // username step.
                Assert.StartsWith("== CreateUsername", MemberDetails(app));
                // Terms must be agreed before Register; without this tap the terms prompt comes
                // first, as the field-check test shows.
                app.Do("tap agree");

                var screen = NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "peter.brown@mail.example");

                Assert.Contains("Your account has been created. Please log in.", screen);
                Assert.StartsWith("== LoginPage", app.Do("answer OK"));
                var user = app.Server.Store.User("UserName", "pbrown");
                // MasterId ties the new user to the member record that step 1 matched, here member
                // 3001.
                Assert.Equal(3001, (int)user["MasterId"]);
                // Registration also queues a verification mail to the email that was entered.
                Assert.Contains(app.Server.Outbox, m => m.Kind == "Verification" && m.To == "peter.brown@mail.example");
                // A freshly registered account lands on WelcomePage after sign-in, where returning
                // users elsewhere reach DashboardPage.
                Assert.StartsWith("== WelcomePage", SignIn(app, "pbrown", "Spring2025!"));
            }
        }

        [Fact]
        public void RegistrationStepOneShowsEveryEmptyFieldMessage()
        {
            using (var app = new AppDriver())
            {
                // Opens the registration page, then submits it with every field empty.
                app.Do("tap btnSignUp");
                var screen = app.Do("tap btnSignUp");

                // The page stays put, and all three empty-field labels show together rather than
                // stopping at the first.
                Assert.StartsWith("== RegistrationPage", screen);
                Assert.Contains("lblEmptyGroupNumberCarrierNumberValidation", screen);
                Assert.Contains("lblEmptySocialSecurityNumberValidation", screen);
                Assert.Contains("lblEmptyLastNameValidation", screen);
            }
        }

        [Fact]
        public void CreateUsernameChecksEachFieldBeforeSending()
        {
            using (var app = new AppDriver())
            {
                MemberDetails(app);
                // Register with nothing typed shows all four empty-field labels at once, before
                // anything is sent.
                var screen = app.Do("tap btnRegister");
                Assert.Contains("lblEmptyUsernameValidation", screen);
                Assert.Contains("lblEmptyPasswordValidation", screen);
                Assert.Contains("lblEmptyConfirmPasswordValidation", screen);
                Assert.Contains("lblEmptyEmailValidation", screen);

                // The fields here are all valid, so the terms prompt is the only reason for
                // refusal.
                Assert.Contains("Please agree to the terms", NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "peter.brown@mail.example"));
                app.Do("answer OK");
                app.Do("tap agree");
                Assert.Contains("The passwords do not match.", NewAccount(app, "pbrown", "Spring2025!", "Spring2025?", "peter.brown@mail.example"));
                app.Do("answer OK");
                // The password is 10 characters long and still refused, so the rule behind this
                // message asks for more than length.
                Assert.Contains("The password must have at least 8 characters", NewAccount(app, "pbrown", "spring2025", "spring2025", "peter.brown@mail.example"));
                app.Do("answer OK");
                // The surrounding newlines make sure the alert holds this sentence alone, not a
                // combined message.
                Assert.Contains("\nEnter a valid email.\n", NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "peter.brown"));
                app.Do("answer OK");
                // When the email and the password match both fail, the two messages are joined
                // into one sentence.
                Assert.Contains("Enter a valid email. The passwords do not match.", NewAccount(app, "pbrown", "Spring2025!", "Spring2025?", "peter.brown"));
                app.Do("answer OK");
                // A bad email together with a weak password gets its own combined wording instead
                // of two messages.
                Assert.Contains("Enter a valid email and a valid password.", NewAccount(app, "pbrown", "spring", "spring", "peter.brown"));
                app.Do("answer OK");

                // None of the refused attempts created a user on the server.
                Assert.Null(app.Server.Store.User("UserName", "pbrown"));
            }
        }

        [Fact]
        public void RegistrationShowsTheServersRefusals()
        {
            using (var app = new AppDriver())
            {
                // This security number matches no member, yet step 1 still advances; the refusal
                // comes from the server only at Register.
                MemberDetails(app, "999887777");
                app.Do("tap agree");
                Assert.Contains("No member data was found.", NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "peter.brown@mail.example"));
                app.Do("answer OK");
                // The two Backs leave the create-username and registration pages so that
                // MemberDetails can start again from btnSignUp on the login page.
                app.Do("tap Back");
                app.Do("tap Back");

                MemberDetails(app);
                app.Do("tap agree");
                // The seeded user already has this username, so the server refuses it.
                Assert.Contains("Username already exists", NewAccount(app, "jsmith", "Spring2025!", "Spring2025!", "peter.brown@mail.example"));
                app.Do("answer OK");
                // This email belongs to the seeded user, so it is refused even though the username
                // is new.
                Assert.Contains("Email already exists", NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "john.smith@mail.example"));
                app.Do("answer OK");
                // This attempt succeeds, and answering its alert returns to the login page, ready
                // for the next MemberDetails.
                NewAccount(app, "pbrown", "Spring2025!", "Spring2025!", "peter.brown@mail.example");
                app.Do("answer OK");

                MemberDetails(app);
                app.Do("tap agree");
                // The same member is refused again even with a new username and email.
                Assert.Contains("User already registered", NewAccount(app, "pbrown2", "Spring2025!", "Spring2025!", "peter.b@mail.example"));
                // Exactly one stored user is linked to member 3001 after all three attempts.
                Assert.Single(app.Server.Store.Users, u => (int)u["MasterId"] == 3001);
            }
        }

        [Fact]
        public void ForgotUsernameMailsTheUsernameOfAKnownEmail()
        {
            using (var app = new AppDriver())
            {
                app.Do("tap btnForgotUserName");
                app.Do("type entryEmail john.smith@mail.example");

                // A known email gets the success alert, and answering it goes back to the login
                // page.
                Assert.Contains("Your username has been sent to your email.", app.Do("tap btnSend"));
                Assert.StartsWith("== LoginPage", app.Do("answer OK"));
                // Single fails the test if no username mail was queued, or more than one.
                var mail = app.Server.Outbox.Single(m => m.Kind == "Username");
                Assert.Equal("john.smith@mail.example", mail.To);
                Assert.Contains("jsmith", mail.Body);
            }
        }

        [Fact]
        public void ForgotUsernameRefusesABadOrUnknownEmail()
        {
            using (var app = new AppDriver())
            {
                app.Do("tap btnForgotUserName");
                app.Do("type entryEmail john.smith");
                // The malformed email is refused on the device; the newlines show that this
                // sentence is the whole alert.
                Assert.Contains("\nEnter a valid email.\n", app.Do("tap btnSend"));
                app.Do("answer OK");

                app.Do("type entryEmail nobody@mail.example");
                // A well-formed but unknown email passes the device check and is refused by the
                // server.
                Assert.Contains("No account was found for this email.", app.Do("tap btnSend"));
                var screen = app.Do("answer OK");

                // The page stays open, and its Send button shows exactly "Send" again once the
                // alert is answered.
                Assert.StartsWith("== ForgotUserNamePage", screen);
                Assert.Contains("button #btnSend \"Send\"\n", screen);
                // Neither refusal queued any mail.
                Assert.Empty(app.Server.Outbox);
            }
        }

        [Fact]
        public void ForgotPasswordSendsTheResetLink()
        {
            using (var app = new AppDriver())
            {
                app.Do("tap btnForgotPassword");
                app.Do("type entryUsername jsmith");

                // The username is sent, and the reset mail goes to the email stored for that user.
                Assert.Contains("a link to reset your password has been sent", app.Do("tap btnSend"));
                Assert.StartsWith("== LoginPage", app.Do("answer OK"));
                var mail = app.Server.Outbox.Single(m => m.Kind == "PasswordReset");
                Assert.Equal("john.smith@mail.example", mail.To);

                // The mail body is a link containing a "<new password>" placeholder. The test
                // substitutes the new password and calls the link, as the recipient would, and
                // Wait blocks until the server has handled it.
                using (var client = new HttpClient())
                {
                    client.GetStringAsync(mail.Body.Replace("<new password>", "Autumn2025!")).Wait();
                }
                ReturningDevice();
                // Signing in with the new password proves that the reset was stored.
                Assert.StartsWith("== DashboardPage", SignIn(app, "jsmith", "Autumn2025!"));
            }
        }

        [Fact]
        public void ForgotPasswordTakesAPlusAddressedEmail()
        {
            using (var app = new AppDriver())
            {
                // The stored email is changed to a plus address before the flow starts. The
                // username field is then given that email instead of a username.
                app.Server.Store.User("UserName", "jsmith")["Email"] = "john.smith+plan@mail.example";
                app.Do("tap btnForgotPassword");
                app.Do("type entryUsername john.smith+plan@mail.example");
                app.Do("tap btnSend");

                // The reset mail goes to the plus address unaltered.
                Assert.Contains(app.Server.Outbox, m => m.Kind == "PasswordReset" && m.To == "john.smith+plan@mail.example");
            }
        }

        [Fact]
        public void ChangePasswordFromSettingsThenSignInWithTheNewOne()
        {
            using (var app = new AppDriver())
            {
                Settings(app);
                app.Do("tap Change Password");
                app.Do("type entryCurrentPassword Summer2024!");
                app.Do("type entryPassword Autumn2025!");
                app.Do("type entryConfirmPassword Autumn2025!");

                // The current password is correct and the two new ones match, so the change goes
                // through.
                Assert.Contains("Your password has been changed.", app.Do("tap btnSubmit"));
                Assert.StartsWith("== LoginPage", app.Do("answer OK"));
                Assert.Equal("Autumn2025!", Stored("Password"));
                // Answering the success alert leads back to the login page, and the new password
                // now works there.
                Assert.StartsWith("== DashboardPage", SignIn(app, "jsmith", "Autumn2025!"));
            }
        }

        [Fact]
        public void ChangePasswordChecksTheFieldsAndTheCurrentPassword()
        {
            using (var app = new AppDriver())
            {
                Settings(app);
                app.Do("tap Change Password");
                var screen = app.Do("tap btnSubmit");
                // These label names must match the page's names letter for letter.
                Assert.Contains("lblEmptyCurrentPassowordValidation", screen);
                Assert.Contains("lblEmptyPassowrdValidation", screen);
                Assert.Contains("lblEmptyConfirmPassowrdValidation", screen);

                app.Do("type entryCurrentPassword Summer2024!");
                app.Do("type entryPassword autumn2025");
                app.Do("type entryConfirmPassword autumn2025");
                // A 10-character password without capitals or symbols is refused by the
                // length-and-strength rule.
                Assert.Contains("The password must have at least 8 characters", app.Do("tap btnSubmit"));
                app.Do("answer OK");
                // Only the new password is retyped; the confirmation still holds the old value, so
                // the mismatch check fires.
                app.Do("type entryPassword Autumn2025!");
                Assert.Contains("The new passwords do not match.", app.Do("tap btnSubmit"));
                app.Do("answer OK");
                app.Do("type entryConfirmPassword Autumn2025!");
                // Both new passwords now match, but the current password is wrong, so the server
                // refuses the change.
                app.Do("type entryCurrentPassword Winter2024!");
                Assert.Contains("The details you entered are not valid.", app.Do("tap btnSubmit"));
                app.Do("answer OK");

                // After all three refusals the stored password is unchanged.
                Assert.Equal("Summer2024!", (string)app.Server.Store.User("UserName", "jsmith")["Password"]);
            }
        }

        [Fact]
        public void ManageProfileSavesTheEmailAndThePaperlessConsent()
        {
            using (var app = new AppDriver())
            {
                Settings(app);
                // Pages closed before, saved or not, take no part in a later save.
                app.Do("tap Manage Profile");
                app.Do("tap btnUpdateProfile");
                app.Do("answer Ok");
                app.Do("tap Manage Profile");
                app.Do("type entryEmail john.smith@old.example");
                app.Do("tap Back");
                var screen = app.Do("tap Manage Profile");
                // After Back, the page shows the stored email again, not the value typed before
                // leaving.
                Assert.Contains("entry #entryEmail \"john.smith@mail.example\"", screen);
                Assert.Contains("switch #switchPaperlessEOBSelected on", screen);

                app.Do("type entryEmail john.smith@new.example");
                // The switch starts on, so this toggle turns paperless consent off.
                app.Do("toggle switchPaperlessEOBSelected");

                // A changed email brings the verification message instead of the plain saved
                // message.
                Assert.Contains("We have sent you a verification email", app.Do("tap btnUpdateProfile"));
                screen = app.Do("answer Ok");
                Assert.StartsWith("== SettingsPage", screen);
                // Answering leaves the Settings page with no alert still open.
                Assert.DoesNotContain("-- alert", screen);
                var user = app.Server.Store.User("UserName", "jsmith");
                Assert.Equal("john.smith@new.example", (string)user["Email"]);
                Assert.False((bool)user["IsPaperlessEOBSelected"]);
                // The new email is unverified until the mail is confirmed, and the paperless
                // switch was saved with it.
                Assert.False((bool)user["IsVerified"]);
                Assert.Contains(app.Server.Outbox, m => m.Kind == "Verification" && m.To == "john.smith@new.example");
            }
        }

        [Fact]
        public void ManageProfileRefusesABadEmailAndSavesAnUnchangedOneQuietly()
        {
            using (var app = new AppDriver())
            {
                Settings(app);
                app.Do("tap Manage Profile");
                app.Do("type entryEmail john.smith");
                // The malformed email shows an inline label, not an alert, so no answer follows.
                Assert.Contains("label #noEmail \"Not a valid email address\"", app.Do("tap btnUpdateProfile"));

                app.Do("type entryEmail john.smith@mail.example");
                // Saving the unchanged stored email gives the plain saved message.
                Assert.Contains("Your changes have been saved", app.Do("tap btnUpdateProfile"));
                app.Do("answer Ok");

                // An unchanged email keeps the user verified and sends no mail.
                Assert.True((bool)app.Server.Store.User("UserName", "jsmith")["IsVerified"]);
                Assert.Empty(app.Server.Outbox);
            }
        }

        [Fact]
        public void SettingsSwitchesAreSavedOnLeavingThePageAndLogoutReturnsToLogin()
        {
            using (var app = new AppDriver())
            {
                var screen = Settings(app);
                // In the printed screen a switch follows its label; the spouse switch starts on.
                Assert.Contains("label \"Allow my spouse to see my claims\"\nswitch on", screen);

                // Toggling alone saves nothing; the values are written only when Home leaves the
                // page.
                app.Do("toggle Allow my spouse to see my claims");
                app.Do("toggle Enable Notifications");
                app.Do("tap Home");

                // Member 1001's stored settings show both switches turned off.
                var settings = app.Server.Store.Member(1001)["Settings"];
                Assert.False((bool)settings["AllowOthersToSeeClaims"]);
                Assert.False((bool)settings["PushNotification"]);
                app.Do("tap Menu");
                // Reopening Settings reads the saved value back, so the switch now prints as off.
                Assert.Contains("label \"Allow my spouse to see my claims\"\nswitch off", app.Do("tap Settings"));

                Assert.StartsWith("== LoginPage", app.Do("tap Logout"));
                Assert.Equal(string.Empty, Property("Access_Token"));
            }
        }
    }
}
