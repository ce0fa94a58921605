/*
 * Gathers the message keys as const strings, so that a sender and a subscriber refer to one shared
 * value and not to separate literals. Because they are const, each value is compiled into every
 * assembly that uses it, so changing a value needs those assemblies rebuilt.
 */
namespace VeldaNo.Helpers
{
    public static class MessagingCenterMessages
    {
        /// <summary>
        /// All the values here are distinct, so no two keys collide. Note that "search" and "search
        /// button" are separate keys.
        /// </summary>
        public const string UpdateEmail = "update email";
        public const string UpdateProfile = "update profile";
        public const string UpdateComplete = "update complete";
        public const string UpdateProfileComplete = "update profile complete";
        public const string SendReset = "send reset";
        public const string EmailSent = "email sent";
        public const string LoadData = "load data";
        public const string AddExpense = "add expense";
        public const string DeleteExpense = "delete expense";
        public const string SortExpenses = "sort expenses";
        public const string TerminateSubscriptions = "terminate subscriptions";
        /// <summary>
        /// This key and ViewEoB use upper-case "EOB" in their values. .NET string equality is
        /// case-sensitive by default, so the text must match exactly.
        /// </summary>
        public const string DownloadEoB = "download EOB";
        public const string ViewEoB = "view EOB";
        /// <summary>
        /// This value is the only one written in title case. A literal typed in lower case would
        /// not match it.
        /// </summary>
        public const string DisplayError = "Display Error";
        public const string BackButton = "back button";
        public const string HomeButton = "home button";
        public const string SearchButton = "search button";
        public const string FilterClaims = "filter claims";
        public const string Search = "search";
        public const string ComparisonFailure = "comparison failure";
        public const string UpdateSettings = "update settings";
        public const string BenefitsButton = "benefits button";
        /// <summary>
        /// The value "toggle claim number" is longer than the name ToggleClaim. Code that matches
        /// on the raw text must use the value, not the name.
        /// </summary>
        public const string ToggleClaim = "toggle claim number";
        public const string ToggleBilled = "toggle total billed";
        public const string Subscribe = "subscribe";
        public const string CleanUp = "clean up";
        public const string UserVerified = "user verified";
    }
}
