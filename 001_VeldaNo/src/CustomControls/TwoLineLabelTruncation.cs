/*
 * Subclasses Label without adding members; only the type name differs.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class TwoLineLabelTruncation: Label
    {
        public TwoLineLabelTruncation()
        {
        }
    }
}
