/*
 * Builds the row template for a list of customer-service questions in code rather than markup.
 * CreateQuestionTemplate passes the CreateQuestionCell factory to a DataTemplate, and each row it
 * produces is a ViewCell. The cell holds a horizontal layout with a bound image, next to a
 * vertical stack of a wrapped question label above a wrapped answer label. FindStyle supplies the
 * label styles.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.ViewModels.QuickAccess;

namespace VeldaNo.Views.QuickAccess
{
    public partial class CustomerServicePage : BaseContentPage
    {
        private DataTemplate CreateQuestionTemplate()
        {
            // The method itself is passed rather than a built cell, so every row gets its own set
            // of controls.
            return new DataTemplate(CreateQuestionCell);
        }

        private object CreateQuestionCell()
        {
            var cell = new ViewCell();
            // Each cell gets its own name scope instead of sharing the page's.
            NameScope.SetNameScope(cell, new NameScope());

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10, 0, 10)
            };

            var logo = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Bindings resolve by property name against each row's BindingContext, so item objects
            // need Logo, Question and Answer properties, or those controls stay empty.
            logo.SetBinding(Image.SourceProperty, "Logo");
            rowLayout.Children.Add(logo);

            var textLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5)
            };

            var questionLabel = new Label
            {
                Style = FindStyle("QuestionsLabelStyle"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            questionLabel.SetBinding(Label.TextProperty, "Question");
            textLayout.Children.Add(questionLabel);

            var answerLabel = new Label
            {
                Style = FindStyle("AnswersLabelStyle"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            answerLabel.SetBinding(Label.TextProperty, "Answer");
            textLayout.Children.Add(answerLabel);

            rowLayout.Children.Add(textLayout);
            cell.View = rowLayout;
            return cell;
        }

        private Style FindStyle(string key)
        {
            object value;
            // Page resources take precedence over application resources for the same key, and a
            // non-Style value under the key throws InvalidCastException at the cast.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Style)value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (Style)value;
            // Returned when neither dictionary has the key, leaving the label with its default
            // style.
            return null;
        }
    }
}
