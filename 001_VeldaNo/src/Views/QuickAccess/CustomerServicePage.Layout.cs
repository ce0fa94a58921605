/*
 * Builds the customer service page in code: styles bound to brand colors, a gradient banner with
 * the member ID, and a FAQ list bound to Keywords whose header holds contact details, search and a
 * no-results label.
 */
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Resx;
using VeldaNo.ViewModels;
using VeldaNo.Views.QuickAccess;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    public partial class CustomerServicePage : BaseContentPage
    {
        private GradientColorStack stackGradient;
        private Label lblMemberID;
        private ListView searchlist;
        private StackLayout topStackLayout;
        private CurvedButton btnCallNow;
        private TransparentEntry entrySearch;
        private Label NoRecordsMsg;

        /// <summary>
        /// The contact and search controls sit in the list header, so they scroll together with the
        /// FAQ rows.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var curvedButtonStyle = new Style(typeof(CurvedButton));
            curvedButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            curvedButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 20 });
            curvedButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            curvedButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryColor") });
            resources.Add("CurvedButtonStyle", curvedButtonStyle);

            var questionsLabelStyle = new Style(typeof(Label));
            questionsLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            questionsLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            questionsLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            questionsLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            questionsLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Default, typeof(Label)) });
            resources.Add("QuestionsLabelStyle", questionsLabelStyle);

            var entrySearchStyle = new Style(typeof(Entry));
            entrySearchStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            entrySearchStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            entrySearchStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new Binding("Brand.Colors._label1Color") });
            entrySearchStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            entrySearchStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = -1d });
            entrySearchStyle.Setters.Add(new Setter { Property = Entry.PlaceholderProperty, Value = AppResources.EnterKeywords });
            resources.Add("EntrySearchStyle", entrySearchStyle);

            var answersLabelStyle = new Style(typeof(Label)) { BasedOn = questionsLabelStyle };
            answersLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._label1Color") });
            answersLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.None });
            resources.Add("AnswersLabelStyle", answersLabelStyle);

            var contactTitleLabelStyle = new Style(typeof(Label));
            contactTitleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._label1Color") });
            contactTitleLabelStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            contactTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            contactTitleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            resources.Add("ContactTitleLabelStyle", contactTitleLabelStyle);

            var contactDetailsLabelStyle = new Style(typeof(Label)) { BasedOn = contactTitleLabelStyle };
            contactDetailsLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            resources.Add("ContactDetailsLabelStyle", contactDetailsLabelStyle);

            var pageDescriptionLabelStyle = new Style(typeof(Label));
            pageDescriptionLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._backgroundColor") });
            pageDescriptionLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) });
            resources.Add("PageDescriptionLabelStyle", pageDescriptionLabelStyle);

            var pageMainDescriptionStyle = new Style(typeof(Label)) { BasedOn = pageDescriptionLabelStyle };
            pageMainDescriptionStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 30d });
            resources.Add("PageMainDescriptionStyle", pageMainDescriptionStyle);

            var stackBGColor = new Style(typeof(StackLayout));
            stackBGColor.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryColor") });
            resources.Add("StackBGColor", stackBGColor);

            var labelTextColor = new Style(typeof(Label));
            labelTextColor.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            resources.Add("LabelTextColor", labelTextColor);

            Resources = resources;

            var contentView = new ContentView
            {
                ControlTemplate = (ControlTemplate)Application.Current.Resources["Template"]
            };

            var mainStack = new StackLayout
            {
                BackgroundColor = Color.FromRgb(245, 245, 245)
            };

            var gradientContainer = new StackLayout();

            stackGradient = new GradientColorStack();

            var memberIdStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            memberIdStack.Children.Add(new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.End,
                Text = AppResources.MemberID,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            });
            lblMemberID = new Label
            {
                TextColor = Color.White,
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            lblMemberID.SetBinding(Label.TextProperty, new Binding("MemberID"));
            memberIdStack.Children.Add(lblMemberID);
            stackGradient.Children.Add(memberIdStack);

            stackGradient.Children.Add(new Label
            {
                Style = pageMainDescriptionStyle,
                Text = AppResources.NeedAHand,
                Margin = new Thickness(20, 0, 20, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            stackGradient.Children.Add(new Label
            {
                Style = pageDescriptionLabelStyle,
                Text = AppResources.CustomerServiceText,
                Margin = new Thickness(20, 4, 20, 16),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            gradientContainer.Children.Add(stackGradient);
            mainStack.Children.Add(gradientContainer);

            searchlist = new ListView
            {
                HeightRequest = -1,
                BackgroundColor = Color.Transparent,
                HasUnevenRows = true,
                SeparatorColor = Color.Transparent
            };
            searchlist.SetBinding(ListView.ItemsSourceProperty, new Binding("Keywords"));

            var headerStack = new StackLayout();

            topStackLayout = new StackLayout
            {
                IsVisible = true
            };

            var contactStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Margin = new Thickness(10, 8, 10, 0)
            };

            btnCallNow = new CurvedButton
            {
                Margin = new Thickness(0, 0, 0, 8),
                Padding = new Thickness(5),
                WidthRequest = -1,
                Image = "ic_call.png",
                HeightRequest = -1,
                TextColor = Color.White,
                Text = AppResources.CallNow,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                Style = curvedButtonStyle
            };
            btnCallNow.Clicked += BtnCallNow_Clicked;
            contactStack.Children.Add(btnCallNow);

            var contactDetailsStack = new StackLayout();

            var hoursStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            hoursStack.Children.Add(new Label
            {
                Style = contactTitleLabelStyle,
                Text = AppResources.Hours,
                HeightRequest = -1
            });
            hoursStack.Children.Add(new Label
            {
                Style = contactDetailsLabelStyle,
                Text = AppResources.HoursNumerical,
                HeightRequest = -1
            });
            contactDetailsStack.Children.Add(hoursStack);

            var phoneStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            phoneStack.Children.Add(new Label
            {
                Style = contactTitleLabelStyle,
                Text = AppResources.Phone,
                HeightRequest = -1
            });
            var phoneNumberLabel = new Label
            {
                Style = contactDetailsLabelStyle,
                HeightRequest = -1
            };
            phoneNumberLabel.SetBinding(Label.TextProperty, new Binding("CustomerServiceNumber"));
            phoneStack.Children.Add(phoneNumberLabel);
            contactDetailsStack.Children.Add(phoneStack);

            contactStack.Children.Add(contactDetailsStack);
            topStackLayout.Children.Add(contactStack);
            topStackLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 8, 10, 0),
                BackgroundColor = Color.LightGray
            });
            headerStack.Children.Add(topStackLayout);

            var faqTitleStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 4, 10, 4),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            faqTitleStack.Children.Add(new Label
            {
                Text = AppResources.FAQ,
                Style = labelTextColor,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            headerStack.Children.Add(faqTitleStack);

            var searchFrame = new BorderedFrame
            {
                Padding = new Thickness(0),
                CornerRadius = 0f,
                OutlineColor = Color.Gray,
                HeightRequest = -1,
                Margin = new Thickness(20, 0, 20, 0),
                HasShadow = false
            };

            var searchStack = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            var searchButton = new TransparentButton
            {
                HeightRequest = 24,
                Margin = new Thickness(10, 0, 10, 0),
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            searchButton.SetBinding(Button.ImageProperty, new Binding("Brand.Images.Search"));
            searchStack.Children.Add(searchButton);

            entrySearch = new TransparentEntry
            {
                Style = entrySearchStyle
            };
            entrySearch.SetBinding(Entry.TextProperty, new Binding("EntrySearchText"));
            searchStack.Children.Add(entrySearch);

            searchFrame.Content = searchStack;
            headerStack.Children.Add(searchFrame);

            NoRecordsMsg = new Label
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(30),
                Text = AppResources.NoFAQFound
            };
            headerStack.Children.Add(NoRecordsMsg);

            searchlist.Header = headerStack;
            searchlist.ItemTemplate = CreateQuestionTemplate();

            mainStack.Children.Add(searchlist);
            contentView.Content = mainStack;
            Content = contentView;
        }
    }
}
