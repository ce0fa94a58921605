using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class CleverRxPage : BaseContentPage
    {
        /// <summary>
        /// Builds one list row: pharmacy details on top, then a bordered voucher box with the
        /// coupon fields.
        /// </summary>
        private object LoadDataTemplate()
        {
            var label1 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            label1.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            label1.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            label1.SetBinding(Label.TextProperty, new Binding
            {
                Path = "pharmacy"
            });
            var label2 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            label2.SetBinding(Label.TextProperty, new Binding
            {
                Path = "street1"
            });
            var label3 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            label3.SetBinding(Label.TextProperty, new Binding
            {
                Path = "cityStateZip"
            });
            var label4 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            // StringFormat prepends a dollar sign to the bound price, e.g. 12.5 shows as "$12.5";
            // no currency rounding or culture formatting is applied.
            label4.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "${0}",
                Path = "price"
            });
            // The voucher heading has no style, so it keeps default label appearance unlike the
            // other labels.
            var label5 = new Label();
            label5.SetValue(Label.TextProperty, "Voucher");
            var label6 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            // Dotted paths read through the row's coupon object; if coupon is null the binding
            // yields nothing and the label stays empty.
            label6.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "Bin: {0}",
                Path = "coupon.rxBin"
            });
            var label7 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            label7.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "PCN: {0}",
                Path = "coupon.pcn"
            });
            var label8 = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            label8.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "Pharmacist PN: {0}",
                Path = "coupon.pharmacistPhoneNumber"
            });
            var stackLayout1 = new StackLayout();
            var frame = new Frame();
            frame.SetValue(Frame.BorderColorProperty, Color.SlateGray);
            stackLayout1.Children.Add(label5);
            stackLayout1.Children.Add(label6);
            stackLayout1.Children.Add(label7);
            stackLayout1.Children.Add(label8);
            frame.SetValue(ContentView.ContentProperty, stackLayout1);
            var stackLayout2 = new StackLayout();
            stackLayout2.Children.Add(label1);
            stackLayout2.Children.Add(label2);
            stackLayout2.Children.Add(label3);
            stackLayout2.Children.Add(label4);
            stackLayout2.Children.Add(frame);
            // The outer frame is the template root, so the name scope is attached here; registered
            // names resolve only within one row's visual tree.
            var result = new Frame();
            result.SetValue(ContentView.ContentProperty, stackLayout2);
            var nameScope = new NameScope();
            NameScope.SetNameScope(result, nameScope);
            ((INameScope)nameScope).RegisterName("lbPharmacy", label1);
            // StyleId is set only when still null, so an identifier assigned earlier is kept
            // rather than overwritten by the registered name.
            if (label1.StyleId == null)
                label1.StyleId = "lbPharmacy";
            ((INameScope)nameScope).RegisterName("lbStreet", label2);
            if (label2.StyleId == null)
                label2.StyleId = "lbStreet";
            ((INameScope)nameScope).RegisterName("lbCityStateZip", label3);
            if (label3.StyleId == null)
                label3.StyleId = "lbCityStateZip";
            ((INameScope)nameScope).RegisterName("lbPrice", label4);
            if (label4.StyleId == null)
                label4.StyleId = "lbPrice";
            return result;
        }

        /// <summary>
        /// Page resources take precedence over application resources. If neither holds the key, the
        /// application indexer throws KeyNotFoundException, and a resource that is not a Style
        /// makes the cast throw InvalidCastException.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
