/*
 * Sets up the search page. The page is registered once, at the end of App.BackNavigationList. A
 * fixed list of keyword suggestions, all using the search logo, is built and bound directly to the
 * page's SearchList. The hamburger and back buttons are enabled, with back handled by the page.
 */
using System.Collections.ObjectModel;
using System.Linq;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.QuickAccess;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.QuickAccess
{
    public class SearchViewModel : BaseViewModel
    {
        public ObservableCollection<SearchModel> SearchKeyword { get; set; }
        private SearchPage _viewInstance;
        private readonly PageModel _navigationPageItem;

        public SearchViewModel(SearchPage searchPage)
        {
            _viewInstance = searchPage;
            _navigationPageItem = new PageModel()
            {
                Title = StringHelper._searchPageTitle,
                TargetType = typeof(SearchPage)
            };
            // Any earlier entry for the search page is removed first, so the page appears only
            // once, as the newest item.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(SearchPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(SearchPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }

            SearchKeyword = new ObservableCollection<SearchModel>()
            {
                new SearchModel(){Logo =Brand.Images.Search,Keyword= "My Deductibles"},
                new SearchModel(){Logo =Brand.Images.Search,Keyword= "Plan Documents"},
                new SearchModel(){Logo =Brand.Images.Search,Keyword= " RX Formulary"},
                new SearchModel(){Logo =Brand.Images.Search,Keyword= " Prescription Discount"},
                new SearchModel(){Logo =Brand.Images.Search,Keyword= " Customer Service"},
            };
            // ItemsSource is set directly instead of through a binding. Assigning a new
            // SearchKeyword later would therefore not change what the list shows.
            _viewInstance.SearchList.ItemsSource = SearchKeyword;
          SetTemplateDefaults();
        }
        private void SetTemplateDefaults()
        {
            // The back command calls the page's BackPressed method.
            BackButtonCommand = new Command(() => { _viewInstance.BackPressed(); });
            HamburgerVisibility = true;
            BackButtonVisibility = true;
        }
    }
}
