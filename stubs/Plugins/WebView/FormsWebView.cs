// Stands in for Xam.Plugin.WebView's FormsWebView: a web view whose source the screen shows, with the headers registered for it.
using System;
using System.Collections.Generic;
using Xam.Plugin.WebView.Abstractions.Delegates;
using Xam.Plugin.WebView.Abstractions.Enumerations;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions.Enumerations
{
    public enum WebViewContentType
    {
        Internet
    }
}

namespace Xam.Plugin.WebView.Abstractions.Delegates
{
    public class DecisionHandlerDelegate : EventArgs
    {
        public string Uri { get; set; }

        public bool Cancel { get; set; }
    }
}

namespace Xam.Plugin.WebView.Abstractions
{
    public class FormsWebView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(FormsWebView), null, propertyChanged: OnSourceChanged);

        /// <summary>
        /// Headers sent by every web view.
        /// </summary>
        public static Dictionary<string, string> GlobalRegisteredHeaders { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Headers sent by this web view only.
        /// </summary>
        public Dictionary<string, string> LocalRegisteredHeaders { get; } = new Dictionary<string, string>();

        public WebViewContentType ContentType { get; set; }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public event EventHandler<DecisionHandlerDelegate> OnNavigationStarted;

        public event EventHandler<string> OnNavigationCompleted;

        // Never raised: nothing is fetched, so no load can fail.
#pragma warning disable CS0067
        public event EventHandler<int> OnNavigationError;
#pragma warning restore CS0067

        public event EventHandler OnContentLoaded;

        // A new source starts a navigation that a handler may cancel; the screen then shows the page.
        static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var webView = (FormsWebView)bindable;
            var source = (string)newValue;
            if (string.IsNullOrEmpty(source))
                return;

            var decision = new DecisionHandlerDelegate { Uri = source };
            webView.OnNavigationStarted?.Invoke(webView, decision);
            if (decision.Cancel)
                return;
            webView.OnNavigationCompleted?.Invoke(webView, source);
            webView.OnContentLoaded?.Invoke(webView, EventArgs.Empty);
        }
    }
}
