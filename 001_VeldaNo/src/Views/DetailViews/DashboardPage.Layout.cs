/*
 * Builds the dashboard view tree in code. It registers named styles, then stacks a gradient header
 * with bound member details, a dismissible message and buttons above a bound menu list, with an
 * overlay covering the same grid cell.
 */
using System;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class DashboardPage : BaseContentPage
    {
        private StackLayout scrollView;
        private GradientColorStack stackGradient;
        private Label lblFullName;
        private Grid gridMessage;
        private StackLayout layoutMessage;
        private FixedFontSizeLabel lblMessage;
        private Button btnHideMessage;
        private Label lblMemberID;
        private Label lblGroupNumber;
        private CollectionView dashboardMenu;
        /// <summary>
        /// Shares outerGrid row 0 with scrollView and is added after it, so when visible its
        /// half-opaque gray layer covers the page.
        /// </summary>
        private StackLayout aiLayout;
        private ActivityIndicator ai;

        /// <summary>
        /// Resources is assigned before any control reads a style from it, so those lookups find
        /// their keys.
        /// </summary>
        private void InitializeComponent()
        {
            var pageResources = new ResourceDictionary();

            var messageButtonStyle = new Style(typeof(ColoredButtonBorder));
            messageButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            messageButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            messageButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 20 });
            messageButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
            messageButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
            messageButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            messageButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            messageButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            messageButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryAccent") });
            messageButtonStyle.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            pageResources.Add("MessageButtonStyle", messageButtonStyle);

            var idCardButtonStyle = new Style(typeof(ColoredButtonBorder));
            idCardButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            idCardButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            idCardButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            idCardButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 20 });
            idCardButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2d });
            idCardButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
            idCardButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            idCardButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            idCardButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryAccent") });
            idCardButtonStyle.Setters.Add(new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold });
            pageResources.Add("IDCardButtonStyle", idCardButtonStyle);

            var menuTitleStyle = new Style(typeof(Label));
            menuTitleStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            menuTitleStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            menuTitleStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            menuTitleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Default, typeof(Label)) });
            menuTitleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._labelAccentColor") });
            pageResources.Add("MenuTitleStyle", menuTitleStyle);

            var menuDetailsStyle = new Style(typeof(Label));
            menuDetailsStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None });
            menuDetailsStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            menuDetailsStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._labelClaimsDetailColor") });
            pageResources.Add("MenuDetailsStyle", menuDetailsStyle);

            var stackBackgroundStyle = new Style(typeof(StackLayout));
            stackBackgroundStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryColor") });
            pageResources.Add("StackBGColor", stackBackgroundStyle);

            var labelTextColorStyle = new Style(typeof(Label));
            labelTextColorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            pageResources.Add("LabelTextColor", labelTextColorStyle);

            var transparentButtonStyle = new Style(typeof(TransparentButton));
            transparentButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            pageResources.Add("TransparentButtonTextColor", transparentButtonStyle);

            var messageBodyStyle = new Style(typeof(Label));
            messageBodyStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None });
            messageBodyStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            messageBodyStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            pageResources.Add("MessageBody", messageBodyStyle);

            Resources = pageResources;

            var contentView = new ContentView
            {
                ControlTemplate = (ControlTemplate)Application.Current.Resources["Template"],
                BackgroundColor = Color.LightGray
            };

            var outerGrid = new Grid();
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            scrollView = new StackLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(scrollView, 0);
            Grid.SetRow(scrollView, 0);

            var mainLayout = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            stackGradient = new GradientColorStack
            {
                Spacing = 0,
                HeightRequest = -1,
                Padding = new Thickness(0)
            };

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = -1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            };

            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var welcomeLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(2, 0, 0, 0)
            };
            welcomeLabel.SetBinding(Label.TextProperty, new Binding("WelcomeText"));
            welcomeLabel.Font = Font.SystemFontOfSize(17);
            nameLayout.Children.Add(welcomeLabel);

            lblFullName = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Resources["TransparentButtonTextColor"],
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(2, 0, 0, 0)
            };
            lblFullName.SetBinding(Label.TextProperty, new Binding("FullName", BindingMode.TwoWay));
            lblFullName.Font = Font.SystemFontOfSize(25);
            lblFullName.FontAttributes = FontAttributes.Bold;
            var userNameTap = new TapGestureRecognizer();
            userNameTap.Tapped += UserName_Tapped;
            lblFullName.GestureRecognizers.Add(userNameTap);
            nameLayout.Children.Add(lblFullName);

            headerLayout.Children.Add(nameLayout);
            stackGradient.Children.Add(headerLayout);

            gridMessage = new Grid();
            gridMessage.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasBodyMessage"));
            gridMessage.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Brand.Colors._importantMessageColor"));
            gridMessage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridMessage.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            layoutMessage = new StackLayout
            {
                HeightRequest = -1,
                Margin = new Thickness(30, 0, 30, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(layoutMessage, 0);
            Grid.SetColumn(layoutMessage, 0);

            lblMessage = new FixedFontSizeLabel
            {
                Style = (Style)Resources["MessageBody"]
            };
            lblMessage.FontSize = Device.GetNamedSize(NamedSize.Default, lblMessage);
            lblMessage.SetBinding(Label.TextProperty, new Binding("MessageBody"));
            lblMessage.Margin = new Thickness(4);
            lblMessage.LineBreakMode = LineBreakMode.TailTruncation;
            lblMessage.HorizontalOptions = LayoutOptions.Center;
            lblMessage.VerticalOptions = LayoutOptions.CenterAndExpand;
            layoutMessage.Children.Add(lblMessage);

            btnHideMessage = new Button();
            btnHideMessage.SetValue(Button.ImageProperty, ImageSource.FromFile("ic_crossmark.png"));
            btnHideMessage.Clicked += BtnHideMessage_Clicked;
            btnHideMessage.Scale = 0.5;
            btnHideMessage.HeightRequest = 20;
            btnHideMessage.WidthRequest = 20;
            btnHideMessage.HorizontalOptions = LayoutOptions.End;
            btnHideMessage.VerticalOptions = LayoutOptions.CenterAndExpand;
            btnHideMessage.BorderColor = Color.Transparent;
            btnHideMessage.BackgroundColor = Color.Transparent;
            layoutMessage.Children.Add(btnHideMessage);

            gridMessage.Children.Add(layoutMessage);
            stackGradient.Children.Add(gridMessage);

            var memberInfoLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5, 5, 5, 5)
            };

            var memberIdLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0)
            };

            var memberIdCaption = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                HorizontalOptions = LayoutOptions.End,
                Text = AppResources.MemberID
            };
            memberIdCaption.FontSize = Device.GetNamedSize(NamedSize.Small, memberIdCaption);
            memberIdLayout.Children.Add(memberIdCaption);

            lblMemberID = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                Margin = new Thickness(0, 0, 2, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            lblMemberID.SetBinding(Label.TextProperty, new Binding("MemberID", BindingMode.TwoWay));
            lblMemberID.FontSize = Device.GetNamedSize(NamedSize.Small, lblMemberID);
            memberIdLayout.Children.Add(lblMemberID);

            memberInfoLayout.Children.Add(memberIdLayout);

            var groupNumberLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start
            };

            var groupNumberCaption = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                HorizontalOptions = LayoutOptions.End,
                Text = AppResources.GroupNumberDashboard
            };
            groupNumberCaption.FontSize = Device.GetNamedSize(NamedSize.Small, groupNumberCaption);
            groupNumberLayout.Children.Add(groupNumberCaption);

            lblGroupNumber = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                Margin = new Thickness(0, 0, 2, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            lblGroupNumber.SetBinding(Label.TextProperty, new Binding("GroupNumber", BindingMode.TwoWay));
            lblGroupNumber.FontSize = Device.GetNamedSize(NamedSize.Small, lblGroupNumber);
            groupNumberLayout.Children.Add(lblGroupNumber);

            memberInfoLayout.Children.Add(groupNumberLayout);

            var dorderelIdLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = false
            };

            var dorderelIdCaption = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                HorizontalOptions = LayoutOptions.End,
                Text = AppResources.PHMPID
            };
            dorderelIdCaption.FontSize = Device.GetNamedSize(NamedSize.Small, dorderelIdCaption);
            dorderelIdLayout.Children.Add(dorderelIdCaption);

            var dorderelIdValue = new Label
            {
                Style = (Style)Resources["LabelTextColor"],
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 5),
                Text = "XXXXXXXXX"
            };
            dorderelIdValue.FontSize = Device.GetNamedSize(NamedSize.Small, dorderelIdValue);
            dorderelIdLayout.Children.Add(dorderelIdValue);

            memberInfoLayout.Children.Add(dorderelIdLayout);
            stackGradient.Children.Add(memberInfoLayout);

            var buttonsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 10)
            };

            var buttonsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var messagesLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetColumn(messagesLayout, 0);
            Grid.SetRow(messagesLayout, 0);

            var messagesGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            messagesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            messagesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var messagesButton = new FixedTextSizeButton
            {
                Style = (Style)Resources["IDCardButtonStyle"],
                Margin = new Thickness(5, 5, 0, 5),
                HeightRequest = -1,
                WidthRequest = -1,
                Padding = new Thickness(5),
                Text = AppResources.Messages
            };
            Grid.SetRow(messagesButton, 0);
            Grid.SetColumn(messagesButton, 0);
            messagesButton.SetValue(Button.ImageProperty, ImageSource.FromFile("ic_message.png"));
            messagesButton.Clicked += BtnMessages_Clicked;
            messagesGrid.Children.Add(messagesButton);

            var badgeGrid = new Grid
            {
                InputTransparent = true,
                Margin = new Thickness(-50, -20, 0, 0)
            };
            Grid.SetRow(badgeGrid, 0);
            Grid.SetColumn(badgeGrid, 0);
            badgeGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasMessages"));
            badgeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            badgeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var badgeImage = new Image
            {
                Source = ImageSource.FromFile("badge.png"),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            badgeGrid.Children.Add(badgeImage);

            var unreadCountLabel = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            unreadCountLabel.SetBinding(Label.TextProperty, new Binding("UnReadMessageCount"));
            badgeGrid.Children.Add(unreadCountLabel);

            messagesGrid.Children.Add(badgeGrid);
            messagesLayout.Children.Add(messagesGrid);
            buttonsGrid.Children.Add(messagesLayout);

            var idCardLayout = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetColumn(idCardLayout, 1);
            Grid.SetRow(idCardLayout, 0);

            var idCardButton = new FixedTextSizeButton
            {
                Style = (Style)Resources["IDCardButtonStyle"],
                Margin = new Thickness(0, 5, 0, 5),
                HeightRequest = -1,
                Padding = new Thickness(5),
                WidthRequest = -1,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = AppResources.IDCard
            };
            idCardButton.SetValue(Button.ImageProperty, ImageSource.FromFile("ic_card"));
            idCardButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowIDCards"));
            idCardButton.Clicked += BtnIDCard_Clicked;
            idCardLayout.Children.Add(idCardButton);

            buttonsGrid.Children.Add(idCardLayout);
            buttonsLayout.Children.Add(buttonsGrid);
            stackGradient.Children.Add(buttonsLayout);

            mainLayout.Children.Add(stackGradient);

            dashboardMenu = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                BackgroundColor = Color.WhiteSmoke,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dashboardMenu.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Links"));
            var menuMargin = new OnPlatform<Thickness>
            {
                iOS = new Thickness(5, 0, 5, 5),
                Android = new Thickness(0, -25, 0, 0)
            };
            dashboardMenu.Margin = menuMargin;

            var menuTemplateLoader = new MenuItemTemplateLoader { root = this };
            var menuTemplate = new DataTemplate(menuTemplateLoader.LoadDataTemplate);
            menuTemplateLoader.parentValues = new object[]
            {
                menuTemplate, dashboardMenu, mainLayout, scrollView, outerGrid, contentView, this
            };
            dashboardMenu.ItemTemplate = menuTemplate;

            mainLayout.Children.Add(dashboardMenu);
            scrollView.Children.Add(mainLayout);
            outerGrid.Children.Add(scrollView);

            aiLayout = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.Gray,
                Opacity = 0.5,
                IsEnabled = false
            };
            Grid.SetColumn(aiLayout, 0);
            Grid.SetRow(aiLayout, 0);

            ai = new ActivityIndicator
            {
                IsRunning = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Color = Color.Black
            };
            aiLayout.Children.Add(ai);

            outerGrid.Children.Add(aiLayout);

            contentView.Content = outerGrid;
            Content = contentView;
        }
    }
}
