/*
 * Builds the cell template for the virtual ID card list in code. Each cell stacks a strip of
 * action buttons (new card, email, fax, plus a send button that starts hidden) above a card area.
 * The card area holds an invalid-image message, the card image, an activity indicator and a flip
 * button. Controls bind either to the cell's bound item itself or to its properties, and their
 * click and tap events go to handlers defined elsewhere in the partial class. Those handlers
 * receive the item through CommandParameter. Styles are looked up in page resources first, then in
 * application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using VeldaNo;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Services;

namespace VeldaNo.Views.DetailViews
{
    public partial class VirtualIDCardsPage : BaseContentPage
    {
        #region Templates
        private DataTemplate CreateIDCardTemplate()
        {
            // The factory runs once for each cell the list creates, so every cell gets its own
            // controls, event subscriptions and name scope rather than sharing instances.
            return new DataTemplate(() =>
            {
                var btnNewCard = new FixedTextSizeButton
                {
                    Style = GetStyleResource("IDCardButtonStyle"),
                    Margin = new Thickness(0, 5, 0, 20),
                    Text = AppResources.NewCard,
                    Image = "ic_card"
                };
                btnNewCard.Clicked += BtnRequestIdCard_Clicked;
                // Binding CommandParameter to "." passes the cell's bound item, which lets one
                // shared Clicked handler tell which card's button was pressed.
                btnNewCard.SetBinding(Button.CommandParameterProperty, ".");

                // Each action button sits in its own StackLayout with WidthRequest -1 (no explicit
                // width request) and StartAndExpand, so it can keep its natural width and align to
                // the start of its grid column.
                var newCardLayout = new StackLayout
                {
                    WidthRequest = -1,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                newCardLayout.Children.Add(btnNewCard);

                var btnEmail = new FixedTextSizeButton
                {
                    Style = GetStyleResource("IDCardButtonStyle"),
                    Margin = new Thickness(0, 5, 0, 20),
                    Image = "ic_card",
                    Text = AppResources.Email
                };
                btnEmail.Clicked += EmailCard;
                btnEmail.SetBinding(Button.CommandParameterProperty, ".");

                var emailLayout = new StackLayout
                {
                    WidthRequest = -1,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                emailLayout.Children.Add(btnEmail);

                var btnFax = new FixedTextSizeButton
                {
                    Style = GetStyleResource("IDCardButtonStyle"),
                    Margin = new Thickness(0, 5, 0, 20),
                    Image = "ic_card",
                    Text = AppResources.Fax
                };
                btnFax.Clicked += FaxCard;
                btnFax.SetBinding(Button.CommandParameterProperty, ".");

                var faxLayout = new StackLayout
                {
                    WidthRequest = -1,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
                faxLayout.Children.Add(btnFax);

                // Unlike the three action buttons, the send button starts both disabled and
                // invisible, and it gets no CommandParameter binding here.
                var btnSend = new LightColoredButton
                {
                    IsEnabled = false,
                    Style = GetStyleResource("LightColoredButtonStyles"),
                    Image = "ic_send.png",
                    Text = AppResources.Send,
                    IsVisible = false
                };
                btnSend.Clicked += BtnSendIDCard_Clicked;

                // Three equal star columns split the width into thirds for the three action
                // buttons in row 0; row 1 is Auto-sized and holds the send button.
                var buttonGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                Grid.SetColumn(newCardLayout, 0);
                buttonGrid.Children.Add(newCardLayout);
                Grid.SetColumn(emailLayout, 1);
                buttonGrid.Children.Add(emailLayout);
                Grid.SetColumn(faxLayout, 2);
                buttonGrid.Children.Add(faxLayout);
                // The send button goes in column 0, row 1, directly below the new-card button.
                Grid.SetColumn(btnSend, 0);
                Grid.SetRow(btnSend, 1);
                buttonGrid.Children.Add(btnSend);

                var buttonRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill
                };
                buttonRow.Children.Add(buttonGrid);

                var buttonSection = new StackLayout
                {
                    Style = GetStyleResource("StackSecondaryBGColor"),
                    HeightRequest = -1,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                buttonSection.Children.Add(buttonRow);

                var lblInvalidImage = new Label
                {
                    StyleId = "lblInvalidImage",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(20),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The message text comes from the item's InvalidMessage, and its container is
                // shown only while the item's IsTextVisible is true.
                lblInvalidImage.SetBinding(Label.TextProperty, "InvalidMessage");

                var invalidTextLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(20),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                invalidTextLayout.SetBinding(VisualElement.IsVisibleProperty, "IsTextVisible");
                Grid.SetRow(invalidTextLayout, 0);
                Grid.SetColumn(invalidTextLayout, 0);
                invalidTextLayout.Children.Add(lblInvalidImage);

                var imgIDCard = new Image
                {
                    StyleId = "imgIDCard",
                    Style = GetStyleResource("IDCardImageStyles"),
                    IsVisible = true
                };
                // The card picture is bound to the item's IDCardImage, so changing that property
                // on the item swaps the displayed side.
                imgIDCard.SetBinding(Image.SourceProperty, "IDCardImage");

                var enlargeTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // A single tap both raises the ShowEnlargedIDCard event handler and executes any
                // command exposed by the item's ShowEnlargedIDCard property, with the item as
                // parameter. If the item has no such property, the command binding stays null and
                // only the event handler runs.
                enlargeTap.Tapped += ShowEnlargedIDCard;
                enlargeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowEnlargedIDCard");
                enlargeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                imgIDCard.GestureRecognizers.Add(enlargeTap);

                var activityIndicator = new ActivityIndicator
                {
                    StyleId = "activityIndicator",
                    Style = GetStyleResource("ActivityIndicatorStyle")
                };

                var btnFlip = new TransparentButton
                {
                    Text = AppResources.FlipOver,
                    Style = GetStyleResource("FlipIDTransparentButtonStyles")
                };
                // The flip button appears only while the item's IsImageVisible is true, and its
                // icon is read through the nested path Brand.Images.RefreshArrow on the item.
                btnFlip.SetBinding(VisualElement.IsVisibleProperty, "IsImageVisible");
                btnFlip.SetBinding(Button.CommandParameterProperty, ".");
                btnFlip.SetBinding(Button.ImageProperty, "Brand.Images.RefreshArrow");
                btnFlip.Clicked += BtnFlipIDCard_Clicked;

                var cardSection = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };
                // Insertion order sets the vertical order: message, image, indicator, then the
                // flip button.
                cardSection.Children.Add(invalidTextLayout);
                cardSection.Children.Add(imgIDCard);
                cardSection.Children.Add(activityIndicator);
                cardSection.Children.Add(btnFlip);

                // The button section is added before the card section, so the actions render above
                // the card.
                var cellLayout = new StackLayout();
                cellLayout.Children.Add(buttonSection);
                cellLayout.Children.Add(cardSection);

                var cell = new ViewCell
                {
                    View = cellLayout
                };

                // A fresh NameScope is attached to each cell, and the label, image and indicator
                // are registered in it. Their names then resolve to that cell's own instances
                // rather than to another cell's.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("lblInvalidImage", lblInvalidImage);
                ((INameScope)nameScope).RegisterName("imgIDCard", imgIDCard);
                ((INameScope)nameScope).RegisterName("activityIndicator", activityIndicator);

                return cell;
            });
        }

        /// <summary>
        /// Returns the Style for a key, checking the page's Resources first and falling back to
        /// Application.Current.Resources. The casts are direct, so a value that is not a Style
        /// throws InvalidCastException. A key missing from both dictionaries throws
        /// KeyNotFoundException from the application dictionary's indexer.
        /// </summary>
        private Style GetStyleResource(string key)
        {
            // The null check lets the lookup go straight to the application resources when the
            // page has no resource dictionary of its own.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Style)value;

            return (Style)Application.Current.Resources[key];
        }
        #endregion Templates
    }
}
