/*
 * Builds one list cell for a claim as a white bordered card. The top half is a horizontal header:
 * on the left, provider, service date, paid date and claim number; on the right, a status button
 * over an icon. The bottom half is a three-column summary strip with patient, total billed and
 * amount owed. Text and the icon bind to the cell's own binding context. The visibility of two
 * blocks binds to an object found by the name "viewmodel". Styles and that object are looked up
 * while the cell is built, so a missing key throws before any cell is returned.
 */
#pragma warning disable 1591

namespace VeldaNo.Views.DetailViews {
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using VeldaNo.CustomControls;
    using VeldaNo.Resx;
    
    
    public partial class ClaimsPage : BaseContentPage {
        
        private sealed partial class ItemTemplateLoader {
            
            /// <summary>
            /// Each call creates a new element tree and a new name scope. No element is shared
            /// between cells, and registering the same names in every cell does not collide.
            /// Elements are nested bottom-up: each child is added to its parent before that parent
            /// is attached further up.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ViewCell();
                
                // Outer wrapper with no spacing or padding. Any gap between neighbouring cards
                // comes only from the frame's 5-unit margin below.
                var cellLayout = new StackLayout {
                    Spacing = 0d,
                    Padding = new Thickness(0d)
                };
                
                var cardFrame = new BorderedFrame {
                    Margin = new Thickness(5d),
                    Padding = new Thickness(0d),
                    BackgroundColor = Color.White,
                    CornerRadius = 5f,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    OutlineColor = Color.LightGray,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                
                var cardContent = new StackLayout {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    Spacing = 0d
                };
                
                // A HeightRequest of -1 is the framework's default for no explicit request, so the
                // header takes the height of its tallest child.
                var headerLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = -1d,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    Spacing = 0d
                };
                
                // A WidthRequest of -1 likewise leaves the width to layout, so this column fills
                // whatever the status column on the right does not take.
                var detailsLayout = new StackLayout {
                    Padding = new Thickness(0d),
                    Margin = new Thickness(5d),
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Fill,
                    WidthRequest = -1d
                };
                
                var providerLayout = new StackLayout {
                    Margin = new Thickness(0d),
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                var providerTitle = new Label {
                    Text = AppResources.Provider,
                    Style = FindStyle("AboveTitleLabelStyles")
                };
                providerLayout.Children.Add(providerTitle);
                // Tail truncation keeps a long provider name on one line ending in an ellipsis,
                // instead of wrapping and pushing the dates down.
                var providerValue = new Label {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("ProviderDetailsLabelStyles")
                };
                // A binding without a source resolves against the cell's binding context, which is
                // the claim item the list assigns to this cell.
                providerValue.SetBinding(Label.TextProperty, new Binding("Provider"));
                providerLayout.Children.Add(providerValue);
                detailsLayout.Children.Add(providerLayout);
                
                var serviceDateLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0d)
                };
                var serviceDateTitle = new Label {
                    Text = AppResources.ServiceDateClaims,
                    Style = FindStyle("AboveTitleLabelStyles")
                };
                serviceDateLayout.Children.Add(serviceDateTitle);
                var serviceDateValue = new Label {
                    Style = FindStyle("AboveDetailsLabelStyles")
                };
                serviceDateValue.SetBinding(Label.TextProperty, new Binding("DateOfServiceString"));
                serviceDateLayout.Children.Add(serviceDateValue);
                detailsLayout.Children.Add(serviceDateLayout);
                
                var paidDateLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0d)
                };
                var paidDateTitle = new Label {
                    Text = AppResources.PaidDate,
                    Style = FindStyle("AboveTitleLabelStyles")
                };
                paidDateLayout.Children.Add(paidDateTitle);
                var paidDateValue = new Label {
                    Style = FindStyle("AboveDetailsLabelStyles")
                };
                paidDateValue.SetBinding(Label.TextProperty, new Binding("ProcessDateString"));
                paidDateLayout.Children.Add(paidDateValue);
                detailsLayout.Children.Add(paidDateLayout);
                
                // Unlike the other rows, this one sets no margin and can be hidden as a whole.
                var claimNumberLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The explicit source makes visibility follow a page-level object rather than the
                // item, so the claim number row shows or hides for every card at once.
                // FindReference runs now, during construction, and throws if no parent element can
                // resolve "viewmodel".
                claimNumberLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ClaimNumberVisibility", source: FindReference("viewmodel")));
                var claimNumberTitle = new Label {
                    Text = AppResources.ClaimNumberClaims,
                    Style = FindStyle("AboveTitleLabelStyles")
                };
                claimNumberLayout.Children.Add(claimNumberTitle);
                var claimNumberValue = new Label {
                    Style = FindStyle("AboveDetailsLabelStyles")
                };
                claimNumberValue.SetBinding(Label.TextProperty, new Binding("ClaimNumber"));
                claimNumberLayout.Children.Add(claimNumberValue);
                detailsLayout.Children.Add(claimNumberLayout);
                
                headerLayout.Children.Add(detailsLayout);
                
                // EndAndExpand pushes this column to the right edge of the header, leaving the
                // details column on the left.
                var statusLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(5d),
                    Spacing = 0d
                };
                var statusButton = new CurvedButton {
                    Style = FindStyle("CurvedButtonStyleLight")
                };
                statusButton.SetBinding(Button.TextProperty, new Binding("Status"));
                statusLayout.Children.Add(statusButton);
                // A fixed 70 by 70 box keeps the card height stable whatever the bound image's
                // native size is.
                var imgClaimsLogo = new Image {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 70d,
                    WidthRequest = 70d,
                    Margin = new Thickness(0d, 2d, 0d, 0d)
                };
                imgClaimsLogo.SetBinding(Image.SourceProperty, new Binding("Icon"));
                statusLayout.Children.Add(imgClaimsLogo);
                headerLayout.Children.Add(statusLayout);
                
                cardContent.Children.Add(headerLayout);
                
                // No row definitions are added, so the grid has a single implicit row, and every
                // child is placed in row 0.
                var summaryGrid = new Grid {
                    ColumnSpacing = 2d,
                    Margin = new Thickness(0d),
                    RowSpacing = 0d,
                    BackgroundColor = Color.WhiteSmoke,
                    Padding = new Thickness(10d, 2d, 10d, 2d)
                };
                // Star widths split the space 1.5 : 1 : 1.2 (total 3.7). For example, a
                // 394-unit-wide grid loses 20 to horizontal padding and 4 to two column gaps,
                // leaving 370, which splits into 150, 100 and 120 for patient, total billed and
                // owe.
                summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5d, GridUnitType.Star) });
                summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2d, GridUnitType.Star) });
                
                var patientLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // Row and column are attached properties, so setting them before or after the
                // Children.Add below gives the same placement.
                Grid.SetRow(patientLayout, 0);
                Grid.SetColumn(patientLayout, 0);
                var patientTitle = new Label {
                    Style = FindStyle("BottomTitleLabelStyles"),
                    Text = AppResources.Patient,
                    BackgroundColor = Color.Transparent
                };
                patientLayout.Children.Add(patientTitle);
                var patientValue = new Label {
                    Style = FindStyle("BottomPatientTitleLabelStyles"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    BackgroundColor = Color.Transparent
                };
                patientValue.SetBinding(Label.TextProperty, new Binding("Patient"));
                patientLayout.Children.Add(patientValue);
                summaryGrid.Children.Add(patientLayout);
                
                var totalBilledLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0d),
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Same page-level source as the claim number row. When this block is hidden,
                // column 1 stays reserved and empty, so the patient and owe columns do not move.
                totalBilledLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("TotalBilledVisibility", source: FindReference("viewmodel")));
                Grid.SetRow(totalBilledLayout, 0);
                Grid.SetColumn(totalBilledLayout, 1);
                var totalBilledTitle = new Label {
                    Style = FindStyle("BottomTitleLabelStyles"),
                    Text = AppResources.TotalBilled,
                    BackgroundColor = Color.Transparent
                };
                totalBilledLayout.Children.Add(totalBilledTitle);
                var totalBilledValue = new Label {
                    Style = FindStyle("BottomDetailsLabelStyles"),
                    BackgroundColor = Color.Transparent
                };
                // The format puts a literal dollar sign before the number with two decimals, e.g.
                // 12.5 shows as "$12.50". F2 uses the current culture's decimal separator.
                totalBilledValue.SetBinding(Label.TextProperty, new Binding("TotalBilled", stringFormat: "${0:F2}"));
                totalBilledLayout.Children.Add(totalBilledValue);
                summaryGrid.Children.Add(totalBilledLayout);
                
                var oweLayout = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0d),
                    Margin = new Thickness(0d),
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(oweLayout, 0);
                Grid.SetColumn(oweLayout, 2);
                var oweTitle = new Label {
                    Style = FindStyle("BottomTitleLabelStyles"),
                    Text = AppResources.YouMayOwe,
                    BackgroundColor = Color.Transparent
                };
                oweLayout.Children.Add(oweTitle);
                var oweValue = new Label {
                    Style = FindStyle("BottomDetailsLabelStyles"),
                    BackgroundColor = Color.Transparent
                };
                // Formatted the same way as the total billed amount, e.g. 0 shows as "$0.00".
                oweValue.SetBinding(Label.TextProperty, new Binding("OweAmount", stringFormat: "${0:F2}"));
                oweLayout.Children.Add(oweValue);
                summaryGrid.Children.Add(oweLayout);
                
                cardContent.Children.Add(summaryGrid);
                cardFrame.Content = cardContent;
                cellLayout.Children.Add(cardFrame);
                cell.View = cellLayout;
                
                // The scope is attached to the cell, so a FindByName call on this cell returns the
                // two elements registered below.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("claimNumberLayout", claimNumberLayout);
                // StyleId is set to the registered name only when it has no value, so an earlier
                // assignment is kept.
                if (claimNumberLayout.StyleId == null) claimNumberLayout.StyleId = "claimNumberLayout";
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("imgClaimsLogo", imgClaimsLogo);
                if (imgClaimsLogo.StyleId == null) imgClaimsLogo.StyleId = "imgClaimsLogo";
                
                return cell;
            }
            
            /// <summary>
            /// Looks up a style by key, first in the Resources of each visual element in
            /// parentValues, in order, with the first match winning. It then falls back to the
            /// application's resources. If neither has the key, it throws KeyNotFoundException. A
            /// key that exists but holds something other than a Style makes the cast throw
            /// InvalidCastException.
            /// </summary>
            private Style FindStyle(string key) {
                if (parentValues != null) {
                    foreach (var value in parentValues) {
                        // Entries that are not visual elements, or that have no resource
                        // dictionary, are skipped rather than treated as errors.
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource)) {
                            return (Style)resource;
                        }
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appResource)) {
                    return (Style)appResource;
                }
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
            
            /// <summary>
            /// Resolves a named object by asking each Element in parentValues, in order, to search
            /// its name scope. It returns the first non-null result, and throws
            /// KeyNotFoundException when parentValues is null or no element knows the name.
            /// </summary>
            private object FindReference(string name) {
                if (parentValues != null) {
                    foreach (var value in parentValues) {
                        // Non-Element entries cannot hold a name scope and are skipped.
                        if (value is Element element) {
                            var found = element.FindByName<object>(name);
                            if (found != null) {
                                return found;
                            }
                        }
                    }
                }
                throw new KeyNotFoundException("Can not find the object referenced by " + name);
            }
        }
    }
}

#pragma warning restore 1591
