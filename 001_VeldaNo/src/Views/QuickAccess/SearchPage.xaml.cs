/*
 * Builds the search page: it hides the navigation bar and the master-detail menu, creates the view
 * model with this page, colours the header from the view model's brand colours, and then binds to
 * that view model. Tapping a list item only clears the selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : BaseContentPage
    {
        VeldaNo.ViewModels.QuickAccess.SearchViewModel _viewModelInstance;

public ListView SearchList { get; set; }

public SearchPage()
{
    try
    {
        InitializeComponent();

        App._currentPage = typeof(SearchPage);

        PageTitle = VeldaNo.Helpers.StringHelper._searchPageTitle;

        SearchList = searchlist;

        NavigationPage.SetHasNavigationBar(this, false);

        searchlist.ItemTapped += Searchlist_ItemTapped;


        VeldaNo.Views.MasterDetail.MasterDetPage.MDPage.IsPresented = false;

        // The view model has to exist before the brand colours below are read and before it
        // becomes the binding context.
        _viewModelInstance = new VeldaNo.ViewModels.QuickAccess.SearchViewModel(this);

        // Android gets a two-colour gradient; every other platform gets a flat background in the
        // start colour only.
        if (Device.RuntimePlatform == Device.Android)
        {
            stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
            stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
        }
        else
        {
            stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
        }

        this.BindingContext = _viewModelInstance;
    }
    catch (System.Exception ex)
    {
        // The exception is reported rather than rethrown, so a failure can leave the page half
        // built, for example with no binding context.
        ExceptionDisplay(ex, "Error occured while initializing the search page constructor.");
    }
}

private void Searchlist_ItemTapped(object sender, ItemTappedEventArgs e)
{
    try
    {
        // Resetting the selection removes the highlight, so the tapped row does not stay marked.
        searchlist.SelectedItem = null;
    }
    catch (System.Exception ex)
    {
        ExceptionDisplay(ex, "Error occured while search list item select navigation.");
    }
}
    }
}
