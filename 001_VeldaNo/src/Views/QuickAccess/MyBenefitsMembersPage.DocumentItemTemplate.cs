/*
 * Builds the view for one document entry on the members benefits page: a bordered, rounded frame
 * wrapped in a stack layout. Inside the frame, a two-column grid puts a fixed icon beside a label
 * showing the document name. Both the label text and the frame colour come from data bindings.
 */
using VeldaNo.CustomControls;
using Xamarin.Forms;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {

  
        /// <summary>
        /// Returns the outer stack layout typed as object. Its bindings resolve only once a binding
        /// context with PlanDocumentName and Brand.Colors is set on the view or inherited from its
        /// container.
        /// </summary>
        object CreateDocumentItemView ()
        {
            #region Content
            var documentNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            // Column 1 is the 2-star column, so the label gets two thirds of the width, for
            // example 200 of 300 units. The image sets no position, so it stays in row 0, column
            // 0.
            Grid.SetRow(documentNameLabel, 0);
            Grid.SetColumn(documentNameLabel, 1);
            documentNameLabel.SetBinding(Label.TextProperty, "PlanDocumentName");

            var frame = new BorderedFrame
            {
                CornerRadius = 5,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5,5,5,5),
                OutlineColor = Color.LightGray,
                Padding =new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                    },
                    Children =
                    {
                        new Image
                        {
                            Source = "ic_claim_number.png",
                            WidthRequest =120,
                            VerticalOptions = LayoutOptions.Center
                        },
                        documentNameLabel
                    }
                }
            };
            Grid.SetColumnSpan(frame, 2);
            // Nested path, so each segment must resolve on the binding context for the colour to
            // apply.
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Brand.Colors._labelClaimsDetailColor");

            return new StackLayout
            {
                Padding = new Thickness(0),
                Children =
                {
                    frame
                },
            };
            #endregion
        }
    }
}
