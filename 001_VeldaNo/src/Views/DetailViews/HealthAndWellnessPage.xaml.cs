/*
 * Shows a signed-in user's health summary page. The constructor loads the XAML, fills the name and
 * description labels, creates the view model with this page, colours the header per platform,
 * closes the master-detail menu and sets the binding context. ViewHCICheck scales a bar from the
 * view model's HCI value. ChronicDiseasesAccordian builds one collapsible section per chronic
 * disease into slChronicDiseases. Both read view model data, so they only make sense once that
 * data is loaded. The accordion method only appends, so each further call adds another full set of
 * sections.
 */
using Xamarin.Forms;
using System;
using VeldaNo.Helpers;
using VeldaNo.Views.MasterDetail;
using VeldaNo.CustomControls;
using Xamarin.Forms.Xaml;
using VeldaNo.ViewModels.DetailViews;
using Xamarin.Essentials;
using VeldaNo.Models;
namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthAndWellnessPage : BaseContentPage
    {
        #region 'Private declaration'
        /// <summary>
        /// Created in the constructor and used as the binding context. Every method below reads
        /// brand colours or health data from it.
        /// </summary>
        private HealthAndWellnessViewModel _viewModelInstance;
        /// <summary>
        /// The HCI value that fills the whole bar. ViewHCICheck scales the bar's height against it
        /// and compares the HCI text with its string form.
        /// </summary>
        private double _totalBarHeight = StringHelper._totalBarHeight;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HealthAndWellnessPage"/> class.
        /// </summary>
        public HealthAndWellnessPage()
        {

            // Any exception, such as a missing "FullName" key in Application.Current.Properties,
            // skips all remaining setup steps, including the binding context, and is shown through
            // ExceptionDisplay.
            try
            {
                InitializeComponent();
                // Records in the app-wide static which page type is currently shown.
                App._currentPage = typeof(HealthAndWellnessPage);
                PageTitle = StringHelper._TopTitleCDMString;
                //Adding Label 
                lblFullName.Text = Convert.ToString(Application.Current.Properties["FullName"]);
                lblHCIDescription.Text = StringHelper._hciDescription;

                // The page passes itself to the view model, so it must exist before any of its
                // members are read in the colour setup below.
                this._viewModelInstance = new HealthAndWellnessViewModel(this);

                // Android gets a two-colour gradient from start to end colour. Every other
                // platform gets only the start colour as a solid background.
                // DisplayAdditionalUserDetails repeats the same split.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }

                // Hides the flyout menu so the page is fully visible after navigating here.
                MasterDetPage.MDPage.IsPresented = false;
                // Bound last, after the view model and its brand colours are in place.
                this.BindingContext = _viewModelInstance;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while initializing create HealthAndWellness page");
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// View HCI check
        /// </summary>
        public void ViewHCICheck()
        {
            try
            {
                // An empty string and the "---" placeholder both mean no score. The bar is hidden
                // and the general about text is shown instead.
                if (string.IsNullOrEmpty(_viewModelInstance.HCI) || _viewModelInstance.HCI == "---")
                {
                    hdlBarDetails.IsVisible = false;
                    lblHCIDetails.Text = StringHelper._aboutCDMString;
                }
                else
                {
                    double hdlHeight = hdlBarDetails.HeightRequest;
                    double hciValue = Convert.ToDouble(_viewModelInstance.HCI);
                    double totalHCIValue = _totalBarHeight;
                    // The inner bar's height is proportional to the score. For example, an outer
                    // height of 200, an HCI of "45" and a total of 100 give 200 * 45 / 100 = 90.
                    double percBarValue = hdlHeight * hciValue / totalHCIValue;
                    slBarDetails.HeightRequest = percBarValue;
                    // This is a string comparison against the total's default formatting. If the
                    // total were 100, "100" would hide the value label because the bar is already
                    // full, while "100.0" would still show it.
                    if (!_viewModelInstance.HCI.Equals(_totalBarHeight.ToString()))
                    {
                        lblBarDetails.Text = _viewModelInstance.HCI;
                        // Gives the value label a fixed height so it takes room above the bar only
                        // when it is shown.
                        lblBarDetails.HeightRequest = 20;
                        lblBarDetails.IsVisible = true;
                    }
                    else
                    {
                        // A zero height, together with hiding the label, makes sure the label
                        // takes no space when the bar is full.
                        lblBarDetails.HeightRequest = 0;
                        lblBarDetails.IsVisible = false;
                    }
                    hdlBarDetails.IsVisible = true;
                    lblHCIDetails.Text = StringHelper._hciString;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while validating HCI bar");
            }
        }

        /// <summary>
        /// Chronic diseases accordian
        /// </summary>
        public void ChronicDiseasesAccordian()
        {
            var chronicDiseasesItems = _viewModelInstance.ChronicDiseases;
            try
            {
                // The null-conditional makes a null list compare as false, so both null and empty
                // lists build nothing.
                if (chronicDiseasesItems?.Count > 0)
                {
                    foreach (ChronicDiseaseModel item in chronicDiseasesItems)
                    {
                        // Outer container for one disease. Its children must stay in the order
                        // header, then description, because the tap handler reaches the
                        // description as Children[1].
                        var chronicDiseaseBrd = new StackLayout
                        {
                            Margin = new Thickness(0),
                            Padding = new Thickness(0),
                            Spacing = 0,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        };
                        // Header row that receives the tap gesture. It holds the disease name and
                        // the arrow icon.
                        var chronicDiseaseNameLayout = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0),
                            Padding = new Thickness(10),
                            Spacing = 0,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._bgColorNamelayoutColor)
                        };
                        var illnessNameLbl = new Label
                        {
                            Text = item.ChronicDiseaseName,
                            FontSize = 15,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = Color.FromHex(_viewModelInstance.Brand.Colors._backgroundColor)
                        };
                        // The arrow starts pointing down because the description layout starts
                        // hidden.
                        var imageIndicator = new Xamarin.Forms.Image
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Source = "ic_down_arrow_24.png",
                            Margin = new Thickness(0, 0, 10, 0),
                            HeightRequest = 15,
                            WidthRequest = 15
                        };
                        //Creates content layout
                        var chronicDiseaseDesLayout = new StackLayout
                        {
                            IsVisible = false,
                            Margin = new Thickness(5, 5, 5, 0),
                            Spacing = 0,
                            Padding = new Thickness(20, 0, 20, 0),
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        };
                        var lblChronicDiseaseDescription = new Label
                        {
                            Text = item.ChronicIllnessDescription,
                            Margin = 0,
                            TextColor = Color.FromHex(_viewModelInstance.Brand.Colors._label1Color),
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            FontSize = 15
                        };
                        // Row under the description that holds the learn-more button and a spacer.
                        var chronicDiseaseDesExternalLayout = new StackLayout
                        {
                            Margin = 0,
                            Padding = 0,
                            Spacing = 0,
                        };
                        //Adding link
                        var btnLearnMore = new TransparentButton
                        {
                            Text = StringHelper._learnMore,
                            TextColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor),
                            Margin = 0,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Fill,
                            FontSize = 15,
                            BackgroundColor = Color.Transparent
                        };
                        // Each handler captures its own item, because a foreach variable is scoped
                        // per iteration. A null or relative link makes the Uri constructor throw,
                        // and that is reported. The finally block always clears the busy bar, even
                        // after a failure.
                        btnLearnMore.Clicked += async (s, e) =>
                        {
                            try
                            {
                                _viewModelInstance.BusyBarVisibility = true;
                                await Launcher.OpenAsync(new Uri(item.ChronicIllnessLink));
                            }
                            catch (Exception ex)
                            {
                                ExceptionDisplay(ex, "Error occured while opening the chronic disease link.");
                            }
                            finally
                            {
                                _viewModelInstance.BusyBarVisibility = false;
                            }
                        };
                        // A transparent spacer with zero height, placed after the button in the
                        // same row.
                        var boxView = new BoxView
                        {
                            WidthRequest = 1,
                            HeightRequest = 0,
                            Color = Color.Transparent,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill
                        };
                        //Tap gesture for chronicDiseaseNameLayout
                        var tapGesture = new TapGestureRecognizer();
                        // The sender is the header the recognizer is attached to. Its Parent is
                        // the outer container, and child 1 of that container is the description
                        // layout. Its visibility is toggled and the arrow swapped to match.
                        tapGesture.Tapped += (s, e) =>
                        {
                            var tappedLayout = (StackLayout)s;
                            View descriptionLayout = ((StackLayout)tappedLayout.Parent).Children[1];
                            if (descriptionLayout.IsVisible)
                            {
                                descriptionLayout.IsVisible = false;
                                imageIndicator.Source = "ic_down_arrow_24.png";
                            }
                            else
                            {
                                descriptionLayout.IsVisible = true;
                                imageIndicator.Source = "ic_up_arrow_24.png";
                            }
                            // Scrolls the header into view without animation so an expanded
                            // section stays in sight. The task is not awaited.
                            scrollView.ScrollToAsync(chronicDiseaseNameLayout, ScrollToPosition.MakeVisible, false);
                        };
                        // The gesture goes on the header only, so taps on the description or the
                        // button do not collapse the section.
                        chronicDiseaseNameLayout.GestureRecognizers.Add(tapGesture);
                        chronicDiseaseDesExternalLayout.Children.Add(btnLearnMore);
                        chronicDiseaseDesExternalLayout.Children.Add(boxView);

                        chronicDiseaseDesLayout.Children.Add(lblChronicDiseaseDescription);
                        chronicDiseaseDesLayout.Children.Add(chronicDiseaseDesExternalLayout);
                        chronicDiseaseNameLayout.Children.Add(illnessNameLbl);
                        chronicDiseaseNameLayout.Children.Add(imageIndicator);
                        // Header first, then description. This order is what the Children[1]
                        // lookup in the tap handler depends on.
                        chronicDiseaseBrd.Children.Add(chronicDiseaseNameLayout);
                        chronicDiseaseBrd.Children.Add(chronicDiseaseDesLayout);
                        // Appended to the container from the XAML in list order, after any
                        // sections already there.
                        slChronicDiseases.Children.Add(chronicDiseaseBrd);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating Chronic disease accorodian formation.");
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Tap handler for the More/Less row declared in XAML.
        /// </summary>
        private void LayoutMoreDetailsTapped(object sender, EventArgs e)
        {
            DisplayAdditionalUserDetails();
        }
        /// <summary>
        /// Displaying additional user details
        /// </summary>
        private void DisplayAdditionalUserDetails()
        {
            try
            {
                // The height section's current visibility serves as the shared state. All five
                // sections are set to the same value below, so any one of them reflects the whole
                // group.
                var detailsDisplayRequest = !userHeightDetails.IsVisible;
                // Applies the header colours again on every toggle, split by platform the same way
                // as in the constructor.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }
                if (detailsDisplayRequest)
                {
                    // The label and arrow show the action the next tap will perform: "Less" with
                    // an up arrow while details are shown, "More" with a down arrow while they are
                    // hidden.
                    lblMoreDetails.Text = "Less";
                    imgMoreDetails.Source = "ic_up_arrow_24.png";
                }
                else
                {
                    lblMoreDetails.Text = "More";
                    imgMoreDetails.Source = "ic_down_arrow_24.png";
                }
                // All five detail sections follow the same flag, so they always expand and
                // collapse together.
                userHeightDetails.IsVisible = detailsDisplayRequest;
                userHDLDetails.IsVisible = detailsDisplayRequest;
                userBPDetails.IsVisible = detailsDisplayRequest;
                userWeightDetails.IsVisible = detailsDisplayRequest;
                userLDLDetails.IsVisible = detailsDisplayRequest;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while displaying additional user details");
            }
        }
        /// <summary>
        /// Opens the device dialer with the coach number from StringHelper.
        /// </summary>
        private void BtnContactCoach_Clicked(object sender, EventArgs e)
        {
            try
            {
                _viewModelInstance.BusyBarVisibility = true;
                string phoneNumber = StringHelper._contactACoachNumberCDM;
                // Builds a tel: URI so the platform hands the number to its phone app.
                Device.OpenUri(new System.Uri("tel:" + phoneNumber));
                _viewModelInstance.BusyBarVisibility = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while clicking contact a coach button.");
            }
        }
        #endregion

    }

}
