/*
 * A Xamarin.Forms content page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommonWebRequestPage : ContentPage {
        public CommonWebRequestPage() {
            // Builds the controls declared in XAML; they cannot be used before this call.
            InitializeComponent();
        }
    }
}
