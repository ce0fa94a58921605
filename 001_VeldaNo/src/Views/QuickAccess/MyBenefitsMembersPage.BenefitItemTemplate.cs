/*
 * Builds the row template for a list of benefit plans, where each row shows a plan name and two
 * dates side by side in one grid row. Each label is bound by property name to the row's binding
 * context, so items must expose PlanName, EffectiveDate and TermDate. FindStyle resolves label
 * styles by key, checking the page's resources first and then the application's.
 */
using Xamarin.Forms;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {
        private DataTemplate CreateBenefitItemTemplate()
        {
            // The factory runs once per realised row, so every row gets its own controls and
            // bindings.
            return new DataTemplate(() =>
            {
                var listItem = new StackLayout
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    HeightRequest = -1
                };

                // Star widths split the row 2 : 1.25 : 1.25 of 4.5 units, so on a 360-wide row the
                // name gets 160 and each date gets 100.
                var gridmain = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                gridmain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                gridmain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                gridmain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.25, GridUnitType.Star) });
                gridmain.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.25, GridUnitType.Star) });

                var benefitName = new Label { Style = FindStyle("ListItemHeadingStyle") };
                Grid.SetRow(benefitName, 0);
                Grid.SetColumn(benefitName, 0);
                benefitName.SetBinding(Label.TextProperty, new Binding("PlanName"));
                gridmain.Children.Add(benefitName);

                var effectiveDate = new Label { Style = FindStyle("ListItemDetailsStyle") };
                Grid.SetRow(effectiveDate, 0);
                Grid.SetColumn(effectiveDate, 1);
                effectiveDate.SetBinding(Label.TextProperty, new Binding("EffectiveDate"));
                gridmain.Children.Add(effectiveDate);

                // End alignment puts this one-unit line at the right edge of column 1, between the
                // effective date and the term date.
                var divider = new BoxView
                {
                    WidthRequest = 1,
                    HorizontalOptions = LayoutOptions.End,
                    BackgroundColor = Color.LightGray
                };
                Grid.SetColumn(divider, 1);
                Grid.SetRowSpan(divider, 3);
                gridmain.Children.Add(divider);

                var termDate = new Label();
                Grid.SetRow(termDate, 0);
                Grid.SetColumn(termDate, 2);
                termDate.Style = FindStyle("ListItemDetailsStyle");
                termDate.SetBinding(Label.TextProperty, new Binding("TermDate"));
                gridmain.Children.Add(termDate);

                listItem.Children.Add(gridmain);
                return listItem;
            });
        }

        /// <summary>
        /// Returns null when the key is missing in both dictionaries or holds a non-Style value, so
        /// the label keeps its default look.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
