/*
 * Builds, in code, the visual tree for one dashboard menu entry: a framed horizontal row with a
 * logo on the left and a title over a details line on the right. Every binding path resolves
 * against whatever BindingContext the hosting list gives the returned view, and styles are looked
 * up by key when each label is created.
 */
using Xamarin.Forms;

namespace VeldaNo.Views.DetailViews
{
    public partial class DashboardPage : BaseContentPage
    {
        private sealed class MenuItemTemplateLoader
        {
            /// <summary>
            /// Page whose resources FindStyle searches first; when null, only application resources
            /// are checked.
            /// </summary>
            internal DashboardPage root;
            // The template and the views above it, kept by the page that builds them.
            internal object[] parentValues;

            /// <summary>
            /// Builds a new, unshared view tree on each call, so every item gets its own controls
            /// and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var logo = new Image
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                logo.SetBinding(Image.SourceProperty, "Logo");

                var title = new Label
                {
                    Style = FindStyle("MenuTitleStyle")
                };
                title.SetBinding(Label.TextProperty, "FunctionType");
                // The text color comes from a nested path on the item; if that path does not
                // resolve, the label keeps its default color.
                title.SetBinding(Label.TextColorProperty, "Brand.Colors._primaryColor");

                var details = new Label
                {
                    Style = FindStyle("MenuDetailsStyle")
                };
                details.SetBinding(Label.TextProperty, "TypeDetails");

                var textLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                textLayout.Children.Add(title);
                textLayout.Children.Add(details);

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0, 10, 0, 10)
                };
                rowLayout.Children.Add(logo);
                rowLayout.Children.Add(textLayout);

                return new Frame
                {
                    Padding = new Thickness(2),
                    Margin = new Thickness(5),
                    HasShadow = false,
                    OutlineColor = Color.LightGray,
                    Content = rowLayout
                };
            }

            private Style FindStyle(string key)
            {
                object value;
                // Page resources win over application resources for the same key; a value that is
                // found but is not a Style yields null through the as cast.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value as Style;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value as Style;
                // Null leaves the label without an explicit style.
                return null;
            }
        }
    }
}
