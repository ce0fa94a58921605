/*
 * Builds, in code, the card shown for one plan in the members list: a white bordered frame holding
 * a row with the plan name and plan number on the left and a 70x70 icon on the right. The labels
 * and the image get their values through bindings to PlanName, PlanNumber and Icon, so each card
 * shows whatever object becomes its binding context. Label styles come from FindPlanItemStyle,
 * which checks the page's resources before the application's.
 */
using VeldaNo.CustomControls;
using VeldaNo.Resx;
using Xamarin.Forms;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {
        /// <summary>
        /// Each call returns a new view tree, so every item gets its own controls and nothing is
        /// shared between cards.
        /// </summary>
        private View CreatePlanItemView()
        {
            // Tail truncation keeps a long plan name on one line ending in an ellipsis, so it
            // cannot push the logo out of the row.
            var planNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // The path is resolved against the binding context at runtime, and a missing property
            // leaves the text empty instead of throwing.
            planNameLabel.SetBinding(Label.TextProperty, "PlanName");
            planNameLabel.Style = FindPlanItemStyle("ListItemPlanNameStyle");

            var planNameLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(20, 0, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            planNameLayout.Children.Add(planNameLabel);

            var planNumberTitleLabel = new Label
            {
                Text = AppResources.PlanNumber
            };
            planNumberTitleLabel.Style = FindPlanItemStyle("AboveTitleLabelStyles");

            var planNumberLabel = new Label();
            planNumberLabel.SetBinding(Label.TextProperty, "PlanNumber");
            planNumberLabel.Style = FindPlanItemStyle("AboveDetailsLabelStyles");

            var planNumberLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(20, 0, 0, 0)
            };
            planNumberLayout.Children.Add(planNumberTitleLabel);
            planNumberLayout.Children.Add(planNumberLabel);

            var detailsLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill
            };
            detailsLayout.Children.Add(planNameLayout);
            detailsLayout.Children.Add(planNumberLayout);

            // EndAndExpand on both the image and its wrapper gives leftover row width to the logo
            // column, which keeps the icon at the right edge.
            var imgClaimsLogo = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 70,
                WidthRequest = 70,
                Margin = new Thickness(0, 37, 0, 0),
                StyleId = "imgClaimsLogo"
            };
            imgClaimsLogo.SetBinding(Image.SourceProperty, "Icon");

            var logoLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(5),
                Spacing = 0
            };
            logoLayout.Children.Add(imgClaimsLogo);

            // The order of the two Add calls below puts the details on the left and the logo on
            // the right.
            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            rowLayout.Children.Add(detailsLayout);
            rowLayout.Children.Add(logoLayout);

            var contentLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            contentLayout.Children.Add(rowLayout);

            var frame = new BorderedFrame
            {
                Margin = new Thickness(5),
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                CornerRadius = 5f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                OutlineColor = Color.LightGray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = contentLayout
            };

            var root = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0)
            };
            // Giving root its own name scope lets code holding this card find the icon with
            // FindByName("imgClaimsLogo"). Because each card has a separate scope, the same name
            // can repeat across cards.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(root, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("imgClaimsLogo", imgClaimsLogo);
            root.Children.Add(frame);

            return root;
        }

        /// <summary>
        /// The indexer fallback throws if the key is missing at both levels, and the cast throws if
        /// the value is not a Style, so every key passed here must name a Style.
        /// </summary>
        private Style FindPlanItemStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var style))
                return (Style)style;
            return (Style)Application.Current.Resources[key];
        }
    }
}
