// Stands in for the Android side of Plugin.CurrentActivity, Xamarin.Essentials and Xam.Plugin.WebView.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public Context AppContext => Activity?.ApplicationContext;

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }
    }
}

namespace Xam.Plugin.WebView.Droid
{
    public class FormsWebViewRenderer
    {
        // The screen draws FormsWebView by its source; there is nothing to register.
        public static void Initialize()
        {
        }
    }
}
