/*
 * Tests how APIService.CheckTokenExpiry reads the Login_Time and ExpiryInMinutes it finds in
 * Application.Current.Properties; each test stores its own sign-in first.
 */
using System;
using VeldaNo.Services;
using Xamarin.Forms;
using Xunit;

namespace VeldaNo.Tests
{
    public class APIServiceTests
    {
        public APIServiceTests()
        {
            if (!Forms.IsInitialized)
                Forms.Init(null, null);
            Application.Current = new Application();
        }

        void SignedIn(DateTime loginTime, int expiresIn)
        {
            Application.Current.Properties["Login_Time"] = loginTime.ToString();
            Application.Current.Properties["ExpiryInMinutes"] = expiresIn;
        }

        [Fact]
        public void NoSignInCountsAsExpired()
        {
            Assert.True(APIService.CheckTokenExpiry());
        }

        [Fact]
        public void ATokenWithinItsLifetimeIsValid()
        {
            SignedIn(DateTime.Now, 3600);

            Assert.False(APIService.CheckTokenExpiry());
        }

        // The lifetime is counted in seconds, as the sign-in service's expires_in gives it.
        [Fact]
        public void ATokenPastItsLifetimeInSecondsIsExpired()
        {
            // The sign-in was 600 seconds ago and the lifetime is 300, so read as seconds the
            // token ran out 300 seconds ago; read as minutes it would still have 290 minutes left,
            // and the assertion tells the two apart.
            SignedIn(DateTime.Now.AddMinutes(-10), 300);

            Assert.True(APIService.CheckTokenExpiry());
        }
    }
}
