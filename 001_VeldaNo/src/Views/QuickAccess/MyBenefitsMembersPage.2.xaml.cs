using VeldaNo.Models;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {
        
    }
}
