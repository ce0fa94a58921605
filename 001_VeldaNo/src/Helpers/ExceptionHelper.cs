using Plugin.Connectivity;
using System;
using System.Diagnostics;

namespace VeldaNo.Helpers
{
    /// <summary>
    /// For errors that are handled where they happen and only written to the debug log.
    /// </summary>
    public static class ExceptionHelper
    {
        public static string GetExceptionMessage(Exception ex, string message)
        {
            var text = $"{message} {ex?.Message}";
            Debug.WriteLine(text);
            return text;
        }

        public static bool IsConnectedToInternet()
        {
            return CrossConnectivity.Current.IsConnected;
        }
    }
}
