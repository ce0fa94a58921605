using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.ViewModels.DetailViews;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoodRxPage : BaseContentPage
    {
        public GoodRxPage()
        {
            // Builds the XAML tree, which also creates the GoodRxViewModel that every binding on
            // this page reads.
            InitializeComponent();
        }
    }
}
