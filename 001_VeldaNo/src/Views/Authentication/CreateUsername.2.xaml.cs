using VeldaNo.Services.Language;
using VeldaNo.Services.Navigation;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateUsername
    {
    }
} 
