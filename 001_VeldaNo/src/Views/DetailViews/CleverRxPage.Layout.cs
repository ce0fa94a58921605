/*
 * Builds the price-comparison page in code: named styles go into Resources, a new
 * CleverRxViewModel becomes the binding context, and entries, pickers and price lists bind to its
 * properties. Picker changes and clicks go to the class's handler methods.
 */
using Xamarin.Forms;
using VeldaNo.CustomControls;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;

namespace VeldaNo.Views.DetailViews {
    public partial class CleverRxPage : VeldaNo.Views.BaseContentPage {
        private GradientColorStack stackGradient;
        private BorderedFrame frameBrandName;
        private BorderedFrame frameZipCode;
        private BorderedFrame frameSearchButton;
        private TransparentEntry entryBrandName;
        private TransparentEntry entryZipCode;
        private TransparentButton btnSearch;
        private Label lblResultText;
        private Label lblOutput;
        private StackLayout searchResultLayout;
        private Picker DrugNamePicker;
        private Picker DrugFormPicker;
        private Picker StrengthPicker;
        private Picker QuantityPicker;
        private StackLayout CleverRXPriceResults;
        private StackLayout PharmacyList;

        /// <summary>
        /// Every field above is assigned only here, so they stay null until this runs.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var listViewLabels = new Style(typeof(Label));
            listViewLabels.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            listViewLabels.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            listViewLabels.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Binding("Brand.Colors._tertiaryAccentColor") });
            listViewLabels.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

            var listViewLabelsStyle = new Style(typeof(Label));
            listViewLabelsStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            listViewLabelsStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            listViewLabelsStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#333333") });
            listViewLabelsStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new Binding("Brand.Colors._label1Color") });
            entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Entry)) });

            var pickerStyle = new Style(typeof(Picker));
            pickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            pickerStyle.Setters.Add(new Setter { Property = Picker.TitleColorProperty, Value = new Binding("Brand.Colors._secondaryColor") });
            pickerStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });

            var btnSearchStyle = new Style(typeof(Button));
            btnSearchStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            btnSearchStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            btnSearchStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d });
            btnSearchStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });

            var stackBGColor = new Style(typeof(StackLayout));
            stackBGColor.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryColor") });

            var stackBGColorLight = new Style(typeof(StackLayout));
            stackBGColorLight.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._primaryColor") });

            var stackBGColorSelected = new Style(typeof(StackLayout));
            stackBGColorSelected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._selectedBGColor") });

            var stackBGColorUnSelected = new Style(typeof(StackLayout));
            stackBGColorUnSelected.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("Brand.Colors._unSelectedBGColor") });

            var resources = new ResourceDictionary();
            resources.Add("ListViewLabels", listViewLabels);
            resources.Add("ListViewLabelsStyle", listViewLabelsStyle);
            resources.Add("entryStyle", entryStyle);
            resources.Add("PickerStyle", pickerStyle);
            resources.Add("btnSerachStyle", btnSearchStyle);
            resources.Add("StackBGColor", stackBGColor);
            resources.Add("StackBGColorLight", stackBGColorLight);
            resources.Add("StackBGColorSelected", stackBGColorSelected);
            resources.Add("StackBGColorUnSelected", stackBGColorUnSelected);
            Resources = resources;

            BindingContext = new CleverRxViewModel();

            var templateView = new ContentView();
            templateView.ControlTemplate = (ControlTemplate)Application.Current.Resources["Template"];

            var scrollbarView = new PermanentScrollbarView();

            var rootLayout = new StackLayout {
                Padding = 0,
                Margin = 0,
                Spacing = 0,
                BackgroundColor = Color.WhiteSmoke
            };

            stackGradient = new GradientColorStack { HeightRequest = 45 };
            stackGradient.Children.Add(new Label {
                Text = AppResources.ComparePrices,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            });
            rootLayout.Children.Add(stackGradient);

            var contentLayout = new StackLayout { BackgroundColor = Color.WhiteSmoke };

            var poweredByLayout = new StackLayout {
                Margin = 0,
                Padding = new Thickness(5, 5, 0, 5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            var poweredByLabel = new Label { FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) };
            var poweredByText = new FormattedString();
            poweredByText.Spans.Add(new Span {
                Text = AppResources.PoweredBy,
                ForegroundColor = Color.Gray,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
            });
            poweredByText.Spans.Add(new Span {
                Text = "Clever",
                FontAttributes = FontAttributes.Bold,
                ForegroundColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            });
            poweredByText.Spans.Add(new Span {
                Text = "Rx",
                ForegroundColor = Color.Gray,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            });
            poweredByLabel.FormattedText = poweredByText;
            poweredByLayout.Children.Add(poweredByLabel);
            contentLayout.Children.Add(poweredByLayout);

            var searchGrid = new Grid {
                ColumnSpacing = 10,
                Margin = 5,
                Padding = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill
            };
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            frameBrandName = new BorderedFrame {
                HasShadow = false,
                OutlineColor = Color.Gray,
                Padding = 5,
                CornerRadius = 0
            };
            Grid.SetRow(frameBrandName, 0);
            Grid.SetColumn(frameBrandName, 0);
            entryBrandName = new TransparentEntry {
                HeightRequest = -1,
                FontSize = 15,
                Style = entryStyle,
                Placeholder = AppResources.EnterDrugName
            };
            entryBrandName.SetBinding(Entry.TextProperty, "DrugName");
            frameBrandName.Content = entryBrandName;
            searchGrid.Children.Add(frameBrandName);

            frameZipCode = new BorderedFrame {
                HasShadow = false,
                OutlineColor = Color.Gray,
                Padding = 5,
                CornerRadius = 0
            };
            Grid.SetRow(frameZipCode, 0);
            Grid.SetColumn(frameZipCode, 1);
            entryZipCode = new TransparentEntry {
                HeightRequest = -1,
                Keyboard = Keyboard.Numeric,
                FontSize = 15,
                Style = entryStyle,
                Placeholder = AppResources.Zipcode
            };
            entryZipCode.SetBinding(Entry.TextProperty, "ZipCode");
            frameZipCode.Content = entryZipCode;
            searchGrid.Children.Add(frameZipCode);

            frameSearchButton = new BorderedFrame {
                HeightRequest = 40,
                HasShadow = false,
                OutlineColor = Color.Gray,
                Padding = 0,
                CornerRadius = 0
            };
            Grid.SetRow(frameSearchButton, 0);
            Grid.SetColumn(frameSearchButton, 2);
            btnSearch = new TransparentButton { Style = btnSearchStyle };
            btnSearch.SetBinding(Button.ImageProperty, "Brand.Images.Search");
            btnSearch.Clicked += BtnSearchCleverRx_Clicked;
            frameSearchButton.Content = btnSearch;
            searchGrid.Children.Add(frameSearchButton);
            contentLayout.Children.Add(searchGrid);

            var resultTextLayout = new StackLayout { Margin = 5 };
            resultTextLayout.SetBinding(VisualElement.IsVisibleProperty, "ResultTextVisibility");
            lblResultText = new Label { IsVisible = false };
            resultTextLayout.Children.Add(lblResultText);
            lblOutput = new Label {
                TextColor = Color.Gray,
                Style = listViewLabelsStyle
            };
            lblOutput.SetBinding(Label.TextProperty, "OutputText");
            resultTextLayout.Children.Add(lblOutput);
            contentLayout.Children.Add(resultTextLayout);

            var bottomLayout = new StackLayout {
                BackgroundColor = Color.WhiteSmoke,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            searchResultLayout = new StackLayout {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.WhiteSmoke
            };
            searchResultLayout.SetBinding(VisualElement.IsVisibleProperty, "DosagePickerVisibilty");

            searchResultLayout.Children.Add(new Label { Text = "Drug", Margin = 5 });

            DrugNamePicker = new Picker {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = "Select Generic or Brand"
            };
            DrugNamePicker.SetBinding(Picker.ItemsSourceProperty, "DrugNameList");
            DrugNamePicker.SelectedIndexChanged += SelectedDrugChanged;
            DrugNamePicker.SetBinding(Picker.TitleColorProperty, "Brand.Colors._secondaryColor");
            searchResultLayout.Children.Add(DrugNamePicker);

            var formLabel = new Label { Text = "Form", Margin = 5 };
            formLabel.SetBinding(VisualElement.IsVisibleProperty, "FormVisible");
            searchResultLayout.Children.Add(formLabel);

            DrugFormPicker = new Picker {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = "Select Form"
            };
            DrugFormPicker.SetBinding(Picker.ItemsSourceProperty, "FormList");
            DrugFormPicker.SelectedIndexChanged += SelectedFormChanged;
            DrugFormPicker.SetBinding(VisualElement.IsVisibleProperty, "FormVisible");
            DrugFormPicker.SetBinding(Picker.TitleColorProperty, "Brand.Colors._secondaryColor");
            searchResultLayout.Children.Add(DrugFormPicker);

            var strengthLabel = new Label { Text = "Strength", Margin = 5 };
            strengthLabel.SetBinding(VisualElement.IsVisibleProperty, "StrengthVisible");
            searchResultLayout.Children.Add(strengthLabel);

            StrengthPicker = new Picker {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = "Select Strength"
            };
            StrengthPicker.SetBinding(Picker.ItemsSourceProperty, "StrengthList");
            StrengthPicker.SelectedIndexChanged += SelectedStrengthChanged;
            StrengthPicker.SetBinding(VisualElement.IsVisibleProperty, "StrengthVisible");
            StrengthPicker.SetBinding(Picker.TitleColorProperty, "Brand.Colors._secondaryColor");
            searchResultLayout.Children.Add(StrengthPicker);

            var quantityLabel = new Label { Text = "Quantity", Margin = 5 };
            quantityLabel.SetBinding(VisualElement.IsVisibleProperty, "QuantityVisible");
            searchResultLayout.Children.Add(quantityLabel);

            QuantityPicker = new Picker {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = "Select Quantity"
            };
            QuantityPicker.SetBinding(Picker.ItemsSourceProperty, "QuantityList");
            QuantityPicker.SelectedIndexChanged += SelectedQuantityChanged;
            QuantityPicker.SetBinding(VisualElement.IsVisibleProperty, "QuantityVisible");
            QuantityPicker.SetBinding(Picker.TitleColorProperty, "Brand.Colors._secondaryColor");
            searchResultLayout.Children.Add(QuantityPicker);

            var priceDrugButton = new Button {
                Text = "Price Drug",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            priceDrugButton.Clicked += BtnPriceDrug;
            priceDrugButton.SetBinding(VisualElement.IsVisibleProperty, "PriceDrugVisible");
            priceDrugButton.SetBinding(VisualElement.BackgroundColorProperty, "Brand.Colors._primaryColor");
            searchResultLayout.Children.Add(priceDrugButton);
            bottomLayout.Children.Add(searchResultLayout);

            CleverRXPriceResults = new StackLayout {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.WhiteSmoke
            };
            CleverRXPriceResults.SetBinding(VisualElement.IsVisibleProperty, "PricesVisible");
            CleverRXPriceResults.Children.Add(new Label {
                Text = "Local Prices",
                HorizontalOptions = LayoutOptions.Center
            });

            PharmacyList = new StackLayout {
                IsVisible = true,
                BackgroundColor = Color.WhiteSmoke,
                Margin = new Thickness(5, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };
            PharmacyList.SetBinding(BindableLayout.ItemsSourceProperty, "CleverRXDrugPrices");
            var pharmacyTemplate = new DataTemplate(LoadDataTemplate);
            BindableLayout.SetItemTemplate(PharmacyList, pharmacyTemplate);
            CleverRXPriceResults.Children.Add(PharmacyList);
            bottomLayout.Children.Add(CleverRXPriceResults);
            contentLayout.Children.Add(bottomLayout);
            rootLayout.Children.Add(contentLayout);

            scrollbarView.Content = rootLayout;
            templateView.Content = scrollbarView;
            Content = templateView;
        }
    }
}
