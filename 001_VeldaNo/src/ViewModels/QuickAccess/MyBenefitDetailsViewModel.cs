/*
 * Copies a member's contact fields from a benefits header into plain properties for a modal detail
 * page. It also wires the template's back, benefits, home and search commands to the page's own
 * handlers. The properties raise no change notifications, so their values are fixed at
 * construction.
 */
using VeldaNo.Models;
using VeldaNo.Views.QuickAccess;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.QuickAccess
{
    /// <summary>
    /// View model for a member's details, opened modally from the benefits page; the values are
    /// copied from the member's benefits header.
    /// </summary>
    public class MyBenefitDetailsViewModel : BaseViewModel
    {
        private MyBenefitMembersDetailPage _viewInstance;

        public string FullName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string HomePhone { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }

        public MyBenefitDetailsViewModel(MyBenefitMembersDetailPage myBenefitMembersDetailPage, BenefitsHeaderModel member)
        {
            _viewInstance = myBenefitMembersDetailPage;
            // A null member leaves every field null instead of throwing.
            FullName = member?.FullName;
            Address1 = member?.Address1;
            Address2 = member?.Address2;
            City = member?.City;
            State = member?.State;
            ZipCode = member?.ZipCode;
            HomePhone = member?.HomePhone;
            CellPhone = member?.CellPhone;
            Email = member?.Email;
            SetTemplateDefaults();
        }

        private void SetTemplateDefaults()
        {
            // The hamburger menu is hidden on this modal page. Each command only delegates to the
            // matching method on the page.
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => _viewInstance.BackPressed());
            BenefitsCommand = new Command(() => _viewInstance.BenefitsCommand());
            HomeCommand = new Command(() => _viewInstance.HomeCommand());
            SearchCommand = new Command(() => _viewInstance.SearchCommand());
        }
    }
}
