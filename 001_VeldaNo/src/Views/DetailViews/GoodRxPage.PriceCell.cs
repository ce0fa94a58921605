/*
 * Builds the row template for a list of pharmacy prices: each cell is a one-row grid showing the
 * pharmacy, its prices and a coupon button, all bound to the row's data item. Label styles are
 * looked up on the page first, then app-wide. The back-button override only defers to the base
 * behavior.
 */
using System;
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VeldaNo.Views.DetailViews
{
    public partial class GoodRxPage : BaseContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        ViewCell CreatePriceCell()
        {
            var grid = new Grid { ColumnSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            // The first column gets twice the width of each other column, so on a 300-unit row it
            // is 150 and the others are 75 each.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var lblPharmacy = new Label
            {
                Style = FindStyle("ListViewLabels"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lblPharmacy.SetBinding(Label.TextProperty, "Pharmacy");
            grid.Children.Add(lblPharmacy, 0, 0);

            var lblPrices = new Label
            {
                Style = FindStyle("ListViewLabels"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lblPrices.SetBinding(Label.TextProperty, "Prices");
            grid.Children.Add(lblPrices, 1, 0);

            var btnCoupon = new Button
            {
                WidthRequest = 24,
                HeightRequest = 24,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            // The button is hidden for rows whose item has no coupon.
            btnCoupon.SetBinding(VisualElement.IsVisibleProperty, "HasCoupon");
            btnCoupon.SetBinding(Button.ImageProperty, "CurrencySymbol");
            btnCoupon.Clicked += BtnCoupon_Clicked;
            // The "." path binds the whole row item, so the click handler receives the data object
            // itself.
            btnCoupon.SetBinding(Button.CommandParameterProperty, ".");
            grid.Children.Add(btnCoupon, 2, 0);

            return new ViewCell { Height = 30, View = grid };
        }

        Style FindStyle(string key)
        {
            // If neither the page nor the application holds the key, the application indexer
            // throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
