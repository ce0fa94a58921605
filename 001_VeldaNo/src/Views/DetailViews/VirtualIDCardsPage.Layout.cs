/*
 * Builds the virtual ID card page in code. It first registers named styles in the page's
 * resources. It then stacks three panels in one grid cell: the card list with its member picker,
 * the send panel, and the enlarged card view, each shown through its own bound visibility flag.
 */
using VeldaNo.CustomControls;
using VeldaNo.Resx;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class VirtualIDCardsPage : BaseContentPage
    {
        private StackLayout IDCardMainPage;
        private TransparentPicker pickerEnrolleeFilter;
        private ListView idcardList;
        private StackLayout sendIDCard;
        /// <summary>
        /// This panel is added to the grid last, so it draws over the list and the send panel
        /// whenever both are visible.
        /// </summary>
        private AbsoluteLayout enlargeIDCard;
        private Image imgEnlarged;
        private ActivityIndicator virtualEnlargedActivityIndicator;
        private TransparentButton btnenlarge;

        private static void AddSetter(Style style, BindableProperty property, object value)
        {
            style.Setters.Add(new Setter { Property = property, Value = value });
        }

        /// <summary>
        /// Assigns every field above, so they stay null until this method runs.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var idCardTypeLabelStyles = new Style(typeof(Label));
            AddSetter(idCardTypeLabelStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(idCardTypeLabelStyles, View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            AddSetter(idCardTypeLabelStyles, Label.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(idCardTypeLabelStyles, Label.FontSizeProperty, 25d);
            AddSetter(idCardTypeLabelStyles, View.MarginProperty, new Thickness(10, 10, 5, 0));
            resources.Add("IDCardTypeLabelStyles", idCardTypeLabelStyles);

            var requestIdLabelStyles = new Style(typeof(Label)) { BasedOn = idCardTypeLabelStyles };
            AddSetter(requestIdLabelStyles, Label.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(requestIdLabelStyles, Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Default, typeof(Label)));
            AddSetter(requestIdLabelStyles, View.MarginProperty, new Thickness(10, 0, 5, 5));
            resources.Add("RequestIDLabelStyles", requestIdLabelStyles);

            var idCardButtonStyle = new Style(typeof(ColoredButtonBorder));
            AddSetter(idCardButtonStyle, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(idCardButtonStyle, View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            AddSetter(idCardButtonStyle, Button.TextColorProperty, new Binding("Brand.Colors._backgroundColor"));
            AddSetter(idCardButtonStyle, Button.BorderRadiusProperty, 20);
            AddSetter(idCardButtonStyle, Button.BorderWidthProperty, 1d);
            AddSetter(idCardButtonStyle, VisualElement.WidthRequestProperty, -1d);
            AddSetter(idCardButtonStyle, VisualElement.HeightRequestProperty, -1d);
            AddSetter(idCardButtonStyle, Button.BorderColorProperty, Color.White);
            AddSetter(idCardButtonStyle, VisualElement.BackgroundColorProperty, new Binding("Brand.Colors._primaryAccent"));
            AddSetter(idCardButtonStyle, Button.FontAttributesProperty, FontAttributes.Bold);
            AddSetter(idCardButtonStyle, Button.FontSizeProperty, 15d);
            AddSetter(idCardButtonStyle, Button.PaddingProperty, new Thickness(5));
            resources.Add("IDCardButtonStyle", idCardButtonStyle);

            var idCardImageStyles = new Style(typeof(Image));
            AddSetter(idCardImageStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(idCardImageStyles, View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            AddSetter(idCardImageStyles, VisualElement.HeightRequestProperty, 200d);
            AddSetter(idCardImageStyles, VisualElement.WidthRequestProperty, 500d);
            AddSetter(idCardImageStyles, View.MarginProperty, new Thickness(10, 0, 5, 5));
            resources.Add("IDCardImageStyles", idCardImageStyles);

            var enlargedIdCardImageStyles = new Style(typeof(Image));
            AddSetter(enlargedIdCardImageStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(enlargedIdCardImageStyles, View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            AddSetter(enlargedIdCardImageStyles, View.MarginProperty, new Thickness(10, 5, 5, 5));
            AddSetter(enlargedIdCardImageStyles, Image.AspectProperty, Aspect.Fill);
            AddSetter(enlargedIdCardImageStyles, VisualElement.RotationProperty, 90d);
            resources.Add("EnlargedIDCardImageStyles", enlargedIdCardImageStyles);

            var sendIdCardImageStyles = new Style(typeof(Image));
            AddSetter(sendIdCardImageStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(sendIdCardImageStyles, View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(sendIdCardImageStyles, View.MarginProperty, new Thickness(10, 10, 10, 30));
            AddSetter(sendIdCardImageStyles, VisualElement.HeightRequestProperty, 100d);
            AddSetter(sendIdCardImageStyles, VisualElement.WidthRequestProperty, 200d);
            resources.Add("SendIDCardImageStyles", sendIdCardImageStyles);

            var sendIdCardLabelStyles = new Style(typeof(Label));
            AddSetter(sendIdCardLabelStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(sendIdCardLabelStyles, View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(sendIdCardLabelStyles, Label.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(sendIdCardLabelStyles, Label.FontSizeProperty, 25d);
            AddSetter(sendIdCardLabelStyles, View.MarginProperty, new Thickness(10));
            resources.Add("SendIDCardLabelStyles", sendIdCardLabelStyles);

            var sendCloseTransparentButtonStyles = new Style(typeof(TransparentButton));
            AddSetter(sendCloseTransparentButtonStyles, View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            AddSetter(sendCloseTransparentButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(sendCloseTransparentButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            resources.Add("SendCloseTransparentButtonStyles", sendCloseTransparentButtonStyles);

            var closeTransparentButtonStyles = new Style(typeof(TransparentButton));
            AddSetter(closeTransparentButtonStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(closeTransparentButtonStyles, View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            AddSetter(closeTransparentButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(closeTransparentButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(closeTransparentButtonStyles, VisualElement.RotationProperty, 90d);
            AddSetter(closeTransparentButtonStyles, View.MarginProperty, new Thickness(0));
            resources.Add("CloseTransparentButtonStyles", closeTransparentButtonStyles);

            var flipEnlargedIdTransparentButtonStyles = new Style(typeof(TransparentButton));
            AddSetter(flipEnlargedIdTransparentButtonStyles, View.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
            AddSetter(flipEnlargedIdTransparentButtonStyles, View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(flipEnlargedIdTransparentButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(flipEnlargedIdTransparentButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(flipEnlargedIdTransparentButtonStyles, VisualElement.RotationProperty, 90d);
            AddSetter(flipEnlargedIdTransparentButtonStyles, View.MarginProperty, new Thickness(0, 5, 0, 0));
            resources.Add("FlipEnlargedIDTransparentButtonStyles", flipEnlargedIdTransparentButtonStyles);

            var flipIdTransparentButtonStyles = new Style(typeof(TransparentButton));
            AddSetter(flipIdTransparentButtonStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(flipIdTransparentButtonStyles, View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(flipIdTransparentButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(flipIdTransparentButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._labelAccentColor"));
            AddSetter(flipIdTransparentButtonStyles, View.MarginProperty, new Thickness(5));
            AddSetter(flipIdTransparentButtonStyles, Button.FontAttributesProperty, FontAttributes.Bold);
            AddSetter(flipIdTransparentButtonStyles, Button.FontSizeProperty, 15d);
            resources.Add("FlipIDTransparentButtonStyles", flipIdTransparentButtonStyles);

            var curvedButtonStyles = new Style(typeof(CurvedButton));
            AddSetter(curvedButtonStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(curvedButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(curvedButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._backgroundColor"));
            AddSetter(curvedButtonStyles, VisualElement.BackgroundColorProperty, new Binding("Brand.Colors._primaryAccent"));
            resources.Add("CurvedButtonStyles", curvedButtonStyles);

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            AddSetter(activityIndicatorStyle, ActivityIndicator.ColorProperty, new Binding("Brand.Colors._primaryColor"));
            AddSetter(activityIndicatorStyle, ActivityIndicator.IsRunningProperty, false);
            AddSetter(activityIndicatorStyle, VisualElement.HeightRequestProperty, 16d);
            AddSetter(activityIndicatorStyle, VisualElement.WidthRequestProperty, 16d);
            resources.Add("ActivityIndicatorStyle", activityIndicatorStyle);

            var virtualEnlargedActivityIndicatorStyle = new Style(typeof(ActivityIndicator));
            AddSetter(virtualEnlargedActivityIndicatorStyle, ActivityIndicator.ColorProperty, new Binding("Brand.Colors._primaryColor"));
            AddSetter(virtualEnlargedActivityIndicatorStyle, ActivityIndicator.IsRunningProperty, false);
            AddSetter(virtualEnlargedActivityIndicatorStyle, VisualElement.HeightRequestProperty, 20d);
            AddSetter(virtualEnlargedActivityIndicatorStyle, VisualElement.WidthRequestProperty, 20d);
            resources.Add("VirtualEnlargedActivityIndicator", virtualEnlargedActivityIndicatorStyle);

            var lightColoredButtonStyles = new Style(typeof(LightColoredButton));
            AddSetter(lightColoredButtonStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(lightColoredButtonStyles, View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            AddSetter(lightColoredButtonStyles, VisualElement.HeightRequestProperty, 40d);
            AddSetter(lightColoredButtonStyles, Button.TextColorProperty, new Binding("Brand.Colors._backgroundColor"));
            AddSetter(lightColoredButtonStyles, VisualElement.BackgroundColorProperty, new Binding("Brand.Colors._primaryColor"));
            AddSetter(lightColoredButtonStyles, View.MarginProperty, new Thickness(10));
            resources.Add("LightColoredButtonStyles", lightColoredButtonStyles);

            var stackSecondaryBgColor = new Style(typeof(StackLayout));
            AddSetter(stackSecondaryBgColor, VisualElement.BackgroundColorProperty, new Binding("Brand.Colors._primaryAccent"));
            resources.Add("StackSecondaryBGColor", stackSecondaryBgColor);

            var filtersLabelStyles = new Style(typeof(Label));
            AddSetter(filtersLabelStyles, Label.TextColorProperty, new Binding("Brand.Colors.primaryColor"));
            AddSetter(filtersLabelStyles, View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            AddSetter(filtersLabelStyles, View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            resources.Add("FiltersLabelStyles", filtersLabelStyles);

            var transparentButton16dpStyle = new Style(typeof(TransparentButton));
            AddSetter(transparentButton16dpStyle, VisualElement.WidthRequestProperty, 16d);
            AddSetter(transparentButton16dpStyle, VisualElement.HeightRequestProperty, 16d);
            resources.Add("TransparentButton16dpStyle", transparentButton16dpStyle);

            Resources = resources;

            var rootView = new ContentView
            {
                ControlTemplate = (ControlTemplate)Application.Current.Resources["Template"]
            };

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            IDCardMainPage = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = true
            };
            Grid.SetRow(IDCardMainPage, 0);
            Grid.SetColumn(IDCardMainPage, 0);

            var notFoundLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.VirtualIdCardsNotFound,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            notFoundLabel.SetBinding(VisualElement.IsVisibleProperty, "IdCardValidationVisibility");
            IDCardMainPage.Children.Add(notFoundLabel);

            var filterStack = new StackLayout();

            var filterFrame = new BorderedFrame
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(5, 5, 5, 0),
                BackgroundColor = Color.White
            };
            filterFrame.SetBinding(VisualElement.IsVisibleProperty, "MemberListVisible");
            filterFrame.SetValue(Frame.OutlineColorProperty, Color.Gray);

            var filterGrid = new Grid();
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var personButton = new TransparentButton
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Style = transparentButton16dpStyle,
                Margin = new Thickness(2, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            personButton.SetBinding(Button.ImageProperty, "Brand.Images.CirclePersonSillouette");
            Grid.SetRow(personButton, 0);
            Grid.SetColumn(personButton, 0);
            filterGrid.Children.Add(personButton);

            pickerEnrolleeFilter = new TransparentPicker
            {
                ItemDisplayBinding = new Binding("EnrolleeName"),
                TextColor = Color.Gray,
                Margin = new Thickness(24, 0, 24, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.Transparent
            };
            pickerEnrolleeFilter.SetBinding(Picker.ItemsSourceProperty, "MemberList");
            pickerEnrolleeFilter.SetBinding(Picker.SelectedItemProperty, "SelectedMember");
            Grid.SetRow(pickerEnrolleeFilter, 0);
            Grid.SetColumn(pickerEnrolleeFilter, 0);
            filterGrid.Children.Add(pickerEnrolleeFilter);

            var dropdownButton = new TransparentButton
            {
                Style = transparentButton16dpStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 5, 0)
            };
            dropdownButton.SetValue(Button.ImageProperty, (FileImageSource)"ic_dropdown.png");
            Grid.SetRow(dropdownButton, 0);
            Grid.SetColumn(dropdownButton, 0);
            filterGrid.Children.Add(dropdownButton);

            filterFrame.Content = filterGrid;
            filterStack.Children.Add(filterFrame);
            IDCardMainPage.Children.Add(filterStack);

            idcardList = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                Margin = new Thickness(0),
                ItemTemplate = CreateIDCardTemplate()
            };
            idcardList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "IDCard");
            // The path matches no view model property (its case differs), so the list stays shown
            // when the view model's IsImageVisible turns false for one card without a back.
            idcardList.SetBinding(VisualElement.IsVisibleProperty, "isImageVisible");
            IDCardMainPage.Children.Add(idcardList);

            mainGrid.Children.Add(IDCardMainPage);

            sendIDCard = new StackLayout
            {
                BackgroundColor = Color.White,
                InputTransparent = false,
                Orientation = StackOrientation.Vertical,
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            sendIDCard.SetBinding(VisualElement.IsVisibleProperty, "SendIDCardVisibility");
            Grid.SetColumn(sendIDCard, 0);
            Grid.SetRow(sendIDCard, 0);

            var sendContentStack = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5)
            };

            var closeSendButton = new TransparentButton { Style = sendCloseTransparentButtonStyles };
            closeSendButton.Clicked += BtnCloseIDCard_Clicked;
            sendContentStack.Children.Add(closeSendButton);

            var sendFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 0f
            };

            var sendFrameStack = new StackLayout { Orientation = StackOrientation.Vertical };

            var sendHeaderStack = new StackLayout { Style = stackSecondaryBgColor };

            var sendLabel = new Label
            {
                Text = AppResources.SendVirtualIDCard,
                Style = sendIdCardLabelStyles
            };
            sendHeaderStack.Children.Add(sendLabel);

            var sendImage = new Image
            {
                Source = "ic_icard",
                Style = sendIdCardImageStyles
            };
            sendHeaderStack.Children.Add(sendImage);
            sendFrameStack.Children.Add(sendHeaderStack);

            var sendButtonsStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var emailButton = new CurvedButton
            {
                Text = AppResources.Email,
                Style = curvedButtonStyles
            };
            emailButton.SetValue(Button.ImageProperty, (FileImageSource)"ic_email.png");
            sendButtonsStack.Children.Add(emailButton);

            var faxButton = new CurvedButton
            {
                Text = AppResources.Fax,
                Style = curvedButtonStyles
            };
            faxButton.SetValue(Button.ImageProperty, (FileImageSource)"ic_fax.png");
            sendButtonsStack.Children.Add(faxButton);

            sendFrameStack.Children.Add(sendButtonsStack);
            sendFrame.Content = sendFrameStack;
            sendContentStack.Children.Add(sendFrame);
            sendIDCard.Children.Add(sendContentStack);
            mainGrid.Children.Add(sendIDCard);

            enlargeIDCard = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                BackgroundColor = Color.White,
                InputTransparent = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            enlargeIDCard.SetBinding(VisualElement.IsVisibleProperty, "EnlargedIDCardVisibility");
            Grid.SetColumn(enlargeIDCard, 0);
            Grid.SetRow(enlargeIDCard, 0);

            var closeEnlargedButton = new TransparentButton
            {
                Style = closeTransparentButtonStyles,
                Text = AppResources.Close,
                InputTransparent = false
            };
            AbsoluteLayout.SetLayoutBounds(closeEnlargedButton, new Rectangle(0.9, 1, 0.3, 0.1));
            AbsoluteLayout.SetLayoutFlags(closeEnlargedButton, AbsoluteLayoutFlags.All);
            closeEnlargedButton.Clicked += BtnCloseEnlargedIDCard_Clicked;
            enlargeIDCard.Children.Add(closeEnlargedButton);

            imgEnlarged = new Image { Style = enlargedIdCardImageStyles };
            AbsoluteLayout.SetLayoutBounds(imgEnlarged, new Rectangle(0.5, 0.5, 1.2, 0.6));
            AbsoluteLayout.SetLayoutFlags(imgEnlarged, AbsoluteLayoutFlags.All);
            enlargeIDCard.Children.Add(imgEnlarged);

            virtualEnlargedActivityIndicator = new ActivityIndicator();
            AbsoluteLayout.SetLayoutBounds(virtualEnlargedActivityIndicator, new Rectangle(0.5, 0.5, 0.1, 0.1));
            AbsoluteLayout.SetLayoutFlags(virtualEnlargedActivityIndicator, AbsoluteLayoutFlags.All);
            virtualEnlargedActivityIndicator.Style = virtualEnlargedActivityIndicatorStyle;
            enlargeIDCard.Children.Add(virtualEnlargedActivityIndicator);

            btnenlarge = new TransparentButton();
            AbsoluteLayout.SetLayoutBounds(btnenlarge, new Rectangle(-0.15, 0.5, 0.3, 0.1));
            btnenlarge.SetBinding(Button.CommandParameterProperty, ".");
            AbsoluteLayout.SetLayoutFlags(btnenlarge, AbsoluteLayoutFlags.All);
            btnenlarge.Style = flipEnlargedIdTransparentButtonStyles;
            btnenlarge.Text = "Flip Over";
            btnenlarge.SetValue(Button.ImageProperty, (FileImageSource)"ic_flip_over.png");
            btnenlarge.Clicked += BtnFlipEnlargedIDCard_Clicked;
            enlargeIDCard.Children.Add(btnenlarge);

            mainGrid.Children.Add(enlargeIDCard);

            rootView.Content = mainGrid;
            Content = rootView;
        }
    }

}
