// Stands in for Plugin.Fingerprint: the sensor's answer comes from the user's input (no fingerprint enrolled until then).
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static Func<object> _currentActivityResolver;

        public static FingerprintImplementation Current { get; } = new FingerprintImplementation();

        /// <summary>
        /// Android passes the activity that shows the prompt; the screen shows it here instead.
        /// </summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
            _currentActivityResolver = resolver;
        }
    }

    public class FingerprintImplementation
    {
        TaskCompletionSource<bool> _answer;

        /// <summary>
        /// Whether a fingerprint (or face) is enrolled and usable.
        /// </summary>
        public bool IsAvailable { get; set; }

        public AuthenticationType AuthenticationType { get; set; } = AuthenticationType.Fingerprint;

        /// <summary>
        /// The prompt being shown while AuthenticateAsync waits for the user; null otherwise.
        /// </summary>
        public AuthenticationRequestConfiguration PendingRequest { get; private set; }

        public bool IsWaiting => _answer != null;

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(IsAvailable);
        }

        public Task<AuthenticationType> GetAuthenticationTypeAsync()
        {
            return Task.FromResult(AuthenticationType);
        }

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            if (!IsAvailable)
                return new FingerprintAuthenticationResult { Authenticated = false };

            // A new prompt replaces one still open, which then fails.
            _answer?.TrySetResult(false);
            _answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            PendingRequest = authRequestConfig;
            var authenticated = await _answer.Task;
            return new FingerprintAuthenticationResult { Authenticated = authenticated };
        }

        /// <summary>
        /// The user's touch on the sensor (finger ok|fail). False when no prompt is waiting.
        /// </summary>
        public bool Answer(bool authenticated)
        {
            var answer = _answer;
            if (answer == null)
                return false;
            PendingRequest = null;
            _answer = null;
            answer.SetResult(authenticated);
            return true;
        }
    }
}
