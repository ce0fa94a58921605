/*
 * Subclasses ScrollView without adding members; only the type name differs.
 */
using Xamarin.Forms;
namespace VeldaNo.CustomControls
{
    public class PermanentScrollbarView:ScrollView
    {
        public PermanentScrollbarView()
        {
        }
    }
}
