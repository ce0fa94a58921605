// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: hosts the Forms application and forwards the activity's lifecycle to it.
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Xamarin.Forms.Application _application;
        private bool _started;
        private bool _paused;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            _application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            Screen.Load(application);
            application.PropertyChanged += (sender, e) =>
            {
                // A new main page gets a new platform, without the old page's modal pages.
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                {
                    while (application.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        application.MainPage.Navigation.PopModalAsync(false);
                    }
                }
            };
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        // The visible page (the top modal, else the main page) gets Back first; an unhandled
        // Back on a modal pops it, otherwise the activity goes to the background.
        public override void OnBackPressed()
        {
            if (Screen.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}
