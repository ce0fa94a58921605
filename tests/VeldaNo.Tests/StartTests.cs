/*
 * Checks what a fresh AppDriver shows before any command: the login page with empty username and
 * password entries, its four buttons, and an app_open analytics event.
 */
using Xunit;

namespace VeldaNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppStartsThroughMainActivityOnTheLoginPage()
        {
            using (var app = new AppDriver())
            {
                var screen = app.Screen;

                Assert.StartsWith("== LoginPage", screen);
                // The empty quotes are the entry's text and the bracketed part is its placeholder.
                Assert.Contains("entry #entryUsername \"\" [Enter username]", screen);
                Assert.Contains("entry #entryPassword \"\" [Enter password]", screen);
                Assert.Contains("button #btnLogin \"Login\"", screen);
                Assert.Contains("button #btnSignUp \"Sign Up\"", screen);
                Assert.Contains("button #btnForgotUserName \"Forgot Username?\"", screen);
                Assert.Contains("button #btnForgotPassword \"Forgot Password?\"", screen);
                Assert.Contains("analytics app_open", app.Events);
            }
        }
    }
}
