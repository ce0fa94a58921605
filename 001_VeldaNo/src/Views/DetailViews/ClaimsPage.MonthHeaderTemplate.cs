namespace VeldaNo.Views.DetailViews {
    using Microsoft.AppCenter.Analytics;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms.Xaml.Diagnostics;
    using VeldaNo.Resx;
    
    
    public partial class ClaimsPage : global::VeldaNo.Views.BaseContentPage {
        
        private global::Xamarin.Forms.DataTemplate header;
        private global::Xamarin.Forms.DataTemplate itemList;
        
        /// <summary>
        /// Builds one month group header cell; root supplies page-level styles for FindStyle.
        /// </summary>
        private sealed class MonthHeaderTemplate {
            internal ClaimsPage root;
            
            internal object LoadDataTemplate() {
                var cell = new global::Xamarin.Forms.ViewCell();
                var stack = new global::Xamarin.Forms.StackLayout();
                var label = new global::Xamarin.Forms.Label();
                
                var nameScope = new global::Xamarin.Forms.Internals.NameScope();
                // Each cell gets its own name scope, so "stack" is resolved per cell and not
                // across the page.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
                ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("stack", stack);
                // Keeps any StyleId that is already set and uses the registered name only as a
                // fallback.
                if (stack.StyleId == null) {
                    stack.StyleId = "stack";
                }
                
                // Cell and stack heights are both 30 so the header row and its background match.
                cell.Height = 30d;
                stack.HeightRequest = 30d;
                stack.Style = this.FindStyle("StackBGColorDark");
                
                label.Margin = new global::Xamarin.Forms.Thickness(10d, 0d, 0d, 0d);
                // Binds to Month on the group header's binding context.
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Month");
                label.Style = this.FindStyle("MonthLabelStyles");
                
                stack.Children.Add(label);
                cell.View = stack;
                return cell;
            }
            
            /// <summary>
            /// Looks in the page resources first, then the application resources. Returns null if
            /// the key is in neither or the value is not a Style; the element then stays unstyled.
            /// </summary>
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
