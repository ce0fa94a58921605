/*
 * Builds, in code, the list item template for each member on this page. Each item is a white card
 * with a colored header row, a row of date column headings and a separator grid. The header shows
 * the member's full name and two buttons that both raise Details_Clicked. Every binding resolves
 * against the item's binding context (FullName, NavigateToMemberDetails,
 * Brand.Colors._primaryColor). Label styles come from GetListItemStyle, which looks in the page's
 * resources before the application's.
 */
using VeldaNo.CustomControls;
using VeldaNo.Interfaces;
using VeldaNo.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {
        private DataTemplate CreateMemberItemTemplate()
        {
            // The factory lambda runs once per realized cell, so each item gets its own controls
            // and its own handler subscriptions.
            return new DataTemplate(() =>
            {
                // A HeightRequest of -1 is the Xamarin.Forms default for "no explicit request", so
                // the card and its rows size to their content.
                var container = new StackLayout
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    Spacing = 5,
                    BackgroundColor = Color.White,
                    HeightRequest = -1
                };

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = -1,
                    VerticalOptions = LayoutOptions.Center
                };
                // This path is resolved on each item's binding context; if it does not resolve,
                // the header keeps the default background.
                header.SetBinding(VisualElement.BackgroundColorProperty, "Brand.Colors._primaryColor");

                header.Children.Add(new Image
                {
                    Source = "plan.png",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(5),
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 24,
                    HeightRequest = 24
                });

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = GetListItemStyle("ListItemUsernameStyle"),
                    HeightRequest = -1
                };
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                header.Children.Add(nameLabel);

                var detailsPanel = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 0, 5, 0)
                };

                var btnDetails = new TransparentButton
                {
                    StyleId = "btnDetails",
                    Text = AppResources.Details,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 0, -10, 0) : new Thickness(0)
                };
                // Both buttons carry FullName as CommandParameter and share Details_Clicked, so
                // the handler can read the member from either sender.
                btnDetails.Clicked += Details_Clicked;
                btnDetails.SetBinding(Button.CommandParameterProperty, "FullName");
                detailsPanel.Children.Add(btnDetails);

                var arrowButton = new TransparentButton
                {
                    Image = "ic_white_right_arrow.png",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 16,
                    WidthRequest = 16,
                    Margin = new Thickness(2)
                };
                arrowButton.Clicked += Details_Clicked;
                // Because the arrow has both a Clicked handler and a bound Command, a tap raises
                // the event and also executes the command. The command's CanExecute also controls
                // whether the button is enabled.
                arrowButton.SetBinding(Button.CommandProperty, "NavigateToMemberDetails");
                arrowButton.SetBinding(Button.CommandParameterProperty, "FullName");
                detailsPanel.Children.Add(arrowButton);

                header.Children.Add(detailsPanel);
                container.Children.Add(header);

                var datesGrid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 5,
                    HeightRequest = -1
                };
                datesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // With a height of 0, the second row is collapsed; the children added below sit in
                // row 0.
                datesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
                // The star widths split the width 2 : 1.25 : 1.25. With 360 units, that is 4.5
                // parts, giving 160, 100 and 100. Column 0 holds no children here.
                datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.25, GridUnitType.Star) });
                datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.25, GridUnitType.Star) });

                var effectiveDateLabel = new Label
                {
                    Style = GetListItemStyle("ListItemHeadingStyle"),
                    Text = AppResources.EffectiveDate
                };
                Grid.SetRow(effectiveDateLabel, 0);
                Grid.SetColumn(effectiveDateLabel, 1);
                datesGrid.Children.Add(effectiveDateLabel);

                var columnSeparator = new BoxView
                {
                    WidthRequest = 1,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.LightGray
                };
                // The row defaults to 0. With End alignment in column 1, this 1-unit box draws a
                // vertical line at the right edge of the effective-date column, between the two
                // headings.
                Grid.SetColumn(columnSeparator, 1);
                datesGrid.Children.Add(columnSeparator);

                var termDateLabel = new Label
                {
                    Style = GetListItemStyle("ListItemHeadingStyle"),
                    Text = AppResources.TermDate
                };
                Grid.SetRow(termDateLabel, 0);
                Grid.SetColumn(termDateLabel, 2);
                datesGrid.Children.Add(termDateLabel);

                var rowSeparator = new BoxView
                {
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    BackgroundColor = Color.LightGray
                };
                Grid.SetRow(rowSeparator, 0);
                // Spanning all three columns with End alignment, this draws a horizontal line
                // along the bottom of row 0.
                Grid.SetColumnSpan(rowSeparator, 3);
                datesGrid.Children.Add(rowSeparator);

                container.Children.Add(datesGrid);
                return container;
            });
        }

        private Style GetListItemStyle(string key)
        {
            // Keys defined on the page take precedence over application-wide keys with the same
            // name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            // The indexer throws if the key is absent from the application resources, and the cast
            // throws if the value is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
