/*
 * Builds the row template for the cheaper-pharmacy list: each row is a 30-unit grid holding the
 * pharmacy name, its prices and a coupon button, all bound to that row's item, with button clicks
 * routed to BtnCoupon_Clicked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VeldaNo.ViewModels.DetailViews;


namespace VeldaNo.Views.DetailViews
{
	public partial class GoodRxPage : BaseContentPage
	{
		private void SetPharmacyListTemplate()
		{
			// The factory builds fresh labels and a button for each created cell, and the bindings
			// resolve against that cell's item.
			cheapPharmacylist.ItemTemplate = new DataTemplate(() =>
			{
				var pharmacy = new Label();
				pharmacy.StyleId = "lblPharmacy";
				pharmacy.LineBreakMode = LineBreakMode.TailTruncation;
				pharmacy.SetBinding(Label.TextProperty, "Pharmacy");
				pharmacy.Style = (Style)Application.Current.Resources["ListViewLabels"];

				var prices = new Label();
				prices.StyleId = "lblPrices";
				prices.LineBreakMode = LineBreakMode.TailTruncation;
				prices.SetBinding(Label.TextProperty, "Prices");
				prices.Style = (Style)Application.Current.Resources["ListViewLabels"];

				// Star widths split the row 2:1:1, so in a 400-unit row the name gets 200 and
				// prices and button 100 each.
				var physicalLayout = new Grid
				{
					ColumnSpacing = 0,
					RowDefinitions = { new RowDefinition {  Height = 30 } },
					ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
				};

				physicalLayout.Children.Add(pharmacy, 0, 0);

				physicalLayout.Children.Add(prices, 1, 0);

				var btnCoupon = new Button()
				{
					WidthRequest = 24,
					HeightRequest = 24,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.End
				};
				btnCoupon.SetBinding(Button.IsVisibleProperty, "HasCoupon");
				btnCoupon.SetBinding(Button.ImageProperty, "CurrencySymbol");

                btnCoupon.Clicked += BtnCoupon_Clicked;

                // "." binds the whole row item, making it reachable through the sender's
                // CommandParameter in the shared click handler.
                btnCoupon.SetBinding(Button.CommandParameterProperty, ".");

				physicalLayout.Children.Add(btnCoupon, 2, 0);
				Grid.SetRow(btnCoupon, 0);
				Grid.SetColumn(btnCoupon, 2);

				// Cell height matches the grid's single 30-unit row.
				var viewCell = new ViewCell
				{
					View = physicalLayout,
					Height = 30
				};

				return viewCell;
			});
            
		}
        
	}
}
