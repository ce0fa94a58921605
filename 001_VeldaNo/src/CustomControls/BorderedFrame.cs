/*
 * Declares a Frame subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
   public class BorderedFrame:Frame
    {
        public BorderedFrame()
        {
        }
    }
}
