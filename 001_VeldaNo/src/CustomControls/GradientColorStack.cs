/*
 * A StackLayout with StartColor and EndColor as plain, non-bindable properties and no drawing
 * code.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class GradientColorStack : StackLayout
    {

        public Color StartColor
        {
            get;set;
        }

        public Color EndColor
        {
            get; set;
        }

        public GradientColorStack()
        {
        }
    }
}
