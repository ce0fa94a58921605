/*
 * Popup that shows the given content over a 40%-opaque black backdrop. It exposes a task callers
 * can await for a result of type T. Completing that task with a value is left to whoever holds
 * PageClosedTaskCompletionSource.
 */
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.Views
{
    public class InputAlertDialogBase<T> : PopupPage
    {
        public Task<T> PageClosedTask
        {
            get
            {
                return PageClosedTaskCompletionSource.Task;
            }
        }
        /// <summary>
        /// Settable from outside; replacing it after a caller has read PageClosedTask leaves that
        /// caller awaiting the old task.
        /// </summary>
        public TaskCompletionSource<T> PageClosedTaskCompletionSource { get; set; }

        public InputAlertDialogBase(View contentBody)
        {
            Content = contentBody;
            PageClosedTaskCompletionSource = new TaskCompletionSource<T>();
            BackgroundColor = new Xamarin.Forms.Color(0, 0, 0, 0.4);
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        protected override bool OnBackgroundClicked()
        {
            return base.OnBackgroundClicked();
        }
    }
}
