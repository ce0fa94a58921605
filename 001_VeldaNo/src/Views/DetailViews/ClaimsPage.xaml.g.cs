namespace VeldaNo.Views.DetailViews {
    using Microsoft.AppCenter.Analytics;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Xaml.Diagnostics;
    using VeldaNo.Resx;
    using VeldaNo.Utilities;
    
    
    public partial class ClaimsPage : global::VeldaNo.Views.DetailViews.BaseContentPage {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ClaimsPage));
            this.PageReference = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.Views.DetailViews.BaseContentPage>(this, "PageReference");
            this.viewmodel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.ViewModels.DetailViews.ClaimsViewModel>(this, "viewmodel");
            this.stackGradient = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.GradientColorStack>(this, "stackGradient");
            this.pickerEnrollee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentPicker>(this, "pickerEnrollee");
            this.btnClaimFilters = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.ColoredButtonBorder>(this, "btnClaimFilters");
            this.lblNoRecordsFound = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblNoRecordsFound");
            this.claimsList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "claimsList");
            this.header = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.DataTemplate>(this, "header");
            this.itemList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.DataTemplate>(this, "itemList");
            this.viewFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "viewFilter");
            this.stackGradientViewFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.GradientColorStack>(this, "stackGradientViewFilter");
            this.btnCloseFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.ColoredButtonBorder>(this, "btnCloseFilter");
            this.pickerEnrolleeFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentPicker>(this, "pickerEnrolleeFilter");
            this.datepickerFrom = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentDatePicker>(this, "datepickerFrom");
            this.datepickerTo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentDatePicker>(this, "datepickerTo");
            this.dpPaidDateMin = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentDatePicker>(this, "dpPaidDateMin");
            this.dpPaidDateMax = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentDatePicker>(this, "dpPaidDateMax");
            this.pickerClaimType = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentPicker>(this, "pickerClaimType");
            this.entryClaimNumber = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentEntry>(this, "entryClaimNumber");
            this.btnDisplayClaimNumber = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentButton>(this, "btnDisplayClaimNumber");
            this.btnDisplayTotalBilled = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.TransparentButton>(this, "btnDisplayTotalBilled");
            this.btnApplyFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.ColoredButtonBorder>(this, "btnApplyFilter");
            this.btnCancelFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::VeldaNo.CustomControls.ColoredButtonBorder>(this, "btnCancelFilter");
        }
        
        private sealed class MonthHeaderTemplate {
            internal ClaimsPage root;
            
            internal object LoadDataTemplate() {
                var cell = new global::Xamarin.Forms.ViewCell();
                var stack = new global::Xamarin.Forms.StackLayout();
                var label = new global::Xamarin.Forms.Label();
                
                var nameScope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
                ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("stack", stack);
                if (stack.StyleId == null) {
                    stack.StyleId = "stack";
                }
                
                cell.Height = 30d;
                stack.HeightRequest = 30d;
                stack.Style = this.FindStyle("StackBGColorDark");
                
                label.Margin = new global::Xamarin.Forms.Thickness(10d, 0d, 0d, 0d);
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Month");
                label.Style = this.FindStyle("MonthLabelStyles");
                
                stack.Children.Add(label);
                cell.View = stack;
                return cell;
            }
            
            private global::Xamarin.Forms.Style FindStyle(string key) {
                object value;
                if (this.root != null && this.root.Resources != null && this.root.Resources.TryGetValue(key, out value)) {
                    return value as global::Xamarin.Forms.Style;
                }
                if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value)) {
                    return value as global::Xamarin.Forms.Style;
                }
                return null;
            }
        }
        
        private sealed partial class ItemTemplateLoader {
            internal object[] parentValues;
            internal ClaimsPage root;
        }
    }
}

#pragma warning restore 1591
