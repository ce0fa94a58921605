/*
 * Adds two nested delegate types to the partial claims details page.
 */
using System;
using VeldaNo.Components;
using VeldaNo.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class ClaimsDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Both delegates take an object and EventArgs, the usual event-handler signature.
        /// </summary>
        public delegate void ReadPermitted(object item, EventArgs e);

        public delegate void WritePermitted(object item, EventArgs e);
    }
}
