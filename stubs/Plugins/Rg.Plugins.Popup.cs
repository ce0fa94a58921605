// Stands in for Rg.Plugins.Popup: a stack of popup pages that the screen shows on top of the page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// A tap outside the content; true closes the popup.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Events
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page)
        {
            Page = page;
        }

        public PopupPage Page { get; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static event EventHandler<PopupNavigationEventArgs> Pushed;

        public static event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>
        /// The open popups, the top one last.
        /// </summary>
        public static IReadOnlyList<PopupPage> PopupStack => _popupStack.ToList();

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            Pushed?.Invoke(null, new PopupNavigationEventArgs(page));
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            var page = _popupStack[_popupStack.Count - 1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            Popped?.Invoke(null, new PopupNavigationEventArgs(page));
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// Android hands over its activity and state; the screen needs neither to show popups.
        /// </summary>
        public static void Init(object context, object bundle)
        {
        }

        /// <summary>
        /// The top popup gets the Back press first; the activity's own handling runs only if the popup
        /// passes it on (or none is open). True when the popup kept it.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.PopupStack.LastOrDefault();
            if (top != null && top.SendBackButtonPressed())
                return true;
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
