/*
 * Backs the DORDEREL completed activities page: exposes the activities it is given as ModelData
 * for binding and routes the header's back, benefits and home buttons through the page.
 */
using System.Collections.ObjectModel;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class DORDERELCompletedActivitiesViewModel : BaseViewModel
    {
        private DORDERELCompletedActivitesPage _viewInstance;
        private ObservableCollection<CompletedActivities> _modelData;

        public ObservableCollection<CompletedActivities> ModelData
        {
            get { return _modelData; }
            // Replacing the collection notifies binding; edits inside it notify through the
            // collection itself.
            set
            {
                _modelData = value;
                OnPropertyChanged("ModelData");
            }
        }

        /// <summary>
        /// The collection is assigned by reference, so later changes to it show on the page.
        /// </summary>
        public DORDERELCompletedActivitiesViewModel(DORDERELCompletedActivitesPage page, ObservableCollection<CompletedActivities> completedActivities)
        {
            _viewInstance = page;
            ModelData = completedActivities;
            SetTemplateDefaults();
        }

        /// <summary>
        /// The page is a modal, so back, home and benefits go through the page, which pops it.
        /// </summary>
        private void SetTemplateDefaults()
        {
            // Hides the menu button and shows back.
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => { _viewInstance.BackPressed(); });
            BenefitsCommand = new Command(() => { _viewInstance.BenefitsCommand(); });
            HomeCommand = new Command(() => { _viewInstance.HomeCommand(); });
        }
    }
}
