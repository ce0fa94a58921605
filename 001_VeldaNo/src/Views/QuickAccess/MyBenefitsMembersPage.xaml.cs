/*
 * Shows a benefits page with two lists, members and plans, switched by two buttons that change
 * which list is visible and which header gets the selected brand colour. The constructor builds
 * the list templates, wires selection handlers and creates a MyBenefitsViewModel for this page,
 * which becomes the binding context and supplies the brand colours. Tapping a member's details
 * button opens a modal member page, and tapping a plan opens a modal plan page unless its type is
 * excluded. The _detailsClicked flag is set by a details tap and cleared in OnAppearing, so only
 * one member page opens each time this page appears.
 */
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.ViewModels.QuickAccess;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBenefitsMembersPage : BaseContentPage
    {
        MyBenefitsViewModel _viewModelInstance;
        /// <summary>
        /// Guards Details_Clicked against pushing a second member page before this page shows
        /// again.
        /// </summary>
        private bool _detailsClicked = false;

        public MyBenefitsMembersPage()
        {
            InitializeComponent();
            // The lists show what MyBenefitsViewModel loads: members with their plans, and plan
            // documents that open as PDFs.
            membersList.GroupHeaderTemplate = CreateMemberItemTemplate();
            membersList.ItemTemplate = CreateBenefitItemTemplate();
            plansList.GroupHeaderTemplate = new DataTemplate(CreatePlanItemView);
            plansList.ItemTemplate = new DataTemplate(CreateDocumentItemView);
            PageTitle = StringHelper._myBenefitsPageTitle;
            App._currentPage = typeof(MyBenefitsMembersPage);
            membersList.SelectionChanged += MembersList_ItemTapped;
            plansList.SelectionChanged += PlansList_SelectionChanged;
            // Closes the app's side menu so this page is uncovered when it opens.
            MasterDetail.MasterDetPage.MDPage.IsPresented = false;
            _viewModelInstance = new MyBenefitsViewModel(this);
            BindingContext = _viewModelInstance;

            // On Android the header stacks take their colour from StartColor and EndColor, so both
            // are set to the same value for a flat fill; other platforms use BackgroundColor.
            if (Device.RuntimePlatform == Device.Android)
            {
                stackMemberGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor);
                stackMemberGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor);
                stackPlanGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._unSelectedBGColor);
                stackPlanGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._unSelectedBGColor);
            }
            else
            {
                stackMemberGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor);
                stackPlanGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._unSelectedBGColor);
            }
        }

        private void PlansList_ItemTapped(object sender, SelectionChangedEventArgs e)
        {
            BusyBarVisibility = true;
            // The selection check and modal push run on the main thread, after the busy bar has
            // been shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (e.CurrentSelection.Count > 0)
                    {
                        // With single selection, the first item is the tapped plan; clearing
                        // SelectedItem right after lets the same plan be tapped again.
                        var item = (BenefitsPlanModel)e.CurrentSelection.FirstOrDefault();
                        ((CollectionView)sender).SelectedItem = null;
                        if (item != null)
                        {
                            // Plans of type Basic Life or Voluntary Life open no detail page.
                            if (item.PlanType != "Basic Life" && item.PlanType != "Voluntary Life")
                            {
                                await Navigation.PushModalAsync(new MyBenefitPlansDetailPage(item));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionDisplay(ex, "Error occured while opening the plan details.");
                }
                // Hidden on every path, including a plan that opens nothing.
                BusyBarVisibility = false;
            });
        }

        private void MembersList_ItemTapped(object sender, SelectionChangedEventArgs e)
        {
            membersList.SelectedItem = null;
        }

        void Details_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A second tap before OnAppearing resets the flag does nothing, so repeated quick
                // taps open only one modal page.
                if(!_detailsClicked)
                {
                    _detailsClicked = true;

                    var fullName = ((Button)sender).CommandParameter;
                    // Finds the first member whose FullName equals the button's CommandParameter;
                    // if none matches, null is passed to the detail page.
                    var member = _viewModelInstance.BenefitsList.Where(m => m.FullName == (string)fullName).FirstOrDefault();
                    Navigation.PushModalAsync(new MyBenefitMembersDetailPage(member));
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in retreiving details of member in benefits page.");
            }
        }
        protected override void OnAppearing()
        {
            try
            {
                // Runs when the page shows again, including after a modal page closes, so the
                // details button works once more.
                _detailsClicked = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing benefits page.");
            }

        }
        public void BtnMembers_Clicked(object sender, EventArgs e)
        {
            try
            {
                membersList.IsVisible = true;
                plansList.IsVisible = false;

                // Members becomes the selected tab: its header gets the selected colour and the
                // plans header the unselected one.
                stackMemberGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor);
                stackPlanGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._unSelectedBGColor);
                // Android draws the tabs from their gradient colours.
                stackMemberGradient.StartColor = stackMemberGradient.EndColor = stackMemberGradient.BackgroundColor;
                stackPlanGradient.StartColor = stackPlanGradient.EndColor = stackPlanGradient.BackgroundColor;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing the info about Branded medicine");
            }
        }

        public void BtnDocuments_Clicked(object sender, EventArgs e)
        {
            try
            {
                membersList.IsVisible = false;
                plansList.IsVisible = true;
                // The reverse of BtnMembers_Clicked: plans become the selected tab and take the
                // selected colour.
                stackMemberGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._unSelectedBGColor);
                stackPlanGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._selectedBGColor);
                stackMemberGradient.StartColor = stackMemberGradient.EndColor = stackMemberGradient.BackgroundColor;
                stackPlanGradient.StartColor = stackPlanGradient.EndColor = stackPlanGradient.BackgroundColor;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while viewing the info about Generic medicine");
            }
        }
        private void EOB_Clicked(object sender, EventArgs e)
        {
        }

    }
}
