/*
 * Builds in code the view for one pharmacy entry in a list, and looks up the label style it uses.
 * LoadDataTemplate returns a fresh Frame holding a vertical stack of labels bound to properties of
 * the row's binding context, followed by a bordered voucher block. Four labels are registered in a
 * name scope owned by that Frame. FindStyle resolves each label's style, checking the page's
 * resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class CleverRxPage : BaseContentPage
    {
        /// <summary>
        /// Returns a new view tree on each call, so every row gets its own controls; the result is
        /// typed as object, which suits a template factory delegate.
        /// </summary>
        private object LoadDataTemplate()
        {
            var pharmacyLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            pharmacyLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            // The string "Center" is turned into a TextAlignment value through the converter, the
            // same way it would be parsed from markup.
            pharmacyLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            pharmacyLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = "pharmacy"
            });
            var streetLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            streetLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = "street1"
            });
            var cityStateZipLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            cityStateZipLabel.SetBinding(Label.TextProperty, new Binding
            {
                Path = "cityStateZip"
            });
            var priceLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            // StringFormat puts a dollar sign before the bound value, so a price of 12.5 shows as
            // "$12.5" with no rounding or currency formatting.
            priceLabel.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "${0}",
                Path = "price"
            });
            // Unlike the other labels, this fixed heading gets no shared style and no binding.
            var voucherLabel = new Label();
            voucherLabel.SetValue(Label.TextProperty, "Voucher");
            var binLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            // Dotted paths read through the row's coupon object; if coupon is null these bindings
            // show nothing.
            binLabel.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "Bin: {0}",
                Path = "coupon.rxBin"
            });
            var pcnLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            pcnLabel.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "PCN: {0}",
                Path = "coupon.pcn"
            });
            var pharmacistPhoneLabel = new Label
            {
                Style = FindStyle("ListViewLabels")
            };
            pharmacistPhoneLabel.SetBinding(Label.TextProperty, new Binding
            {
                StringFormat = "Pharmacist PN: {0}",
                Path = "coupon.pharmacistPhoneNumber"
            });
            var voucherLayout = new StackLayout();
            var voucherFrame = new Frame();
            voucherFrame.SetValue(Frame.BorderColorProperty, Color.SlateGray);
            voucherLayout.Children.Add(voucherLabel);
            voucherLayout.Children.Add(binLabel);
            voucherLayout.Children.Add(pcnLabel);
            voucherLayout.Children.Add(pharmacistPhoneLabel);
            voucherFrame.SetValue(ContentView.ContentProperty, voucherLayout);
            var rowLayout = new StackLayout();
            rowLayout.Children.Add(pharmacyLabel);
            rowLayout.Children.Add(streetLabel);
            rowLayout.Children.Add(cityStateZipLabel);
            rowLayout.Children.Add(priceLabel);
            rowLayout.Children.Add(voucherFrame);
            // The outer Frame wraps the whole row and becomes the root that gets the name scope
            // below.
            var result = new Frame();
            result.SetValue(ContentView.ContentProperty, rowLayout);
            // Scoping names to this root keeps each row's labels apart from other rows and from
            // the page.
            var nameScope = new NameScope();
            NameScope.SetNameScope(result, nameScope);
            ((INameScope)nameScope).RegisterName("lbPharmacy", pharmacyLabel);
            // StyleId is filled from the registered name only when nothing has set it already, so
            // an existing value is kept.
            if (pharmacyLabel.StyleId == null)
                pharmacyLabel.StyleId = "lbPharmacy";
            ((INameScope)nameScope).RegisterName("lbStreet", streetLabel);
            if (streetLabel.StyleId == null)
                streetLabel.StyleId = "lbStreet";
            ((INameScope)nameScope).RegisterName("lbCityStateZip", cityStateZipLabel);
            if (cityStateZipLabel.StyleId == null)
                cityStateZipLabel.StyleId = "lbCityStateZip";
            ((INameScope)nameScope).RegisterName("lbPrice", priceLabel);
            if (priceLabel.StyleId == null)
                priceLabel.StyleId = "lbPrice";
            return result;
        }

        /// <summary>
        /// Looks in the page's own resources first, so a page-level style overrides an
        /// application-level one with the same key.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            // There is no further fallback: the key must exist in one of the two dictionaries and
            // map to a Style, or the lookup or cast fails.
            return (Style)Application.Current.Resources[key];
        }
    }
}
