// Stands in for the Android renderers: shows the visible page as text, sends Appearing/Disappearing, shows alerts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static partial class Screen
    {
        private static readonly object _subscriber = new object();
        private static readonly List<object> _dialogs = new List<object>();
        private static List<Page> _shown = new List<Page>();
        private static List<Item> _items = new List<Item>();
        private static Application _application;
        private static bool _subscribed;

        // One line of the screen, and what tapping it does.
        private class Item
        {
            public string Kind;
            public string Name;
            public string Text;
            public string Line;
            public Element Element;
            public Element Owner;
            public Action Tap;
        }

        internal static void Init()
        {
            UiThread.AfterWork = UpdateShownPages;
            if (_subscribed)
            {
                return;
            }
            _subscribed = true;
            // Without a network the app's HTTP calls fail: every request goes to a proxy that is not there.
            var proxy = System.Net.Http.HttpClient.DefaultProxy;
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += (sender, e) =>
                System.Net.Http.HttpClient.DefaultProxy = e.IsConnected ? proxy : new System.Net.WebProxy("http://127.0.0.1:1");
            Xamarin.Essentials.Browser.Opened += (uri, mode) => AndroidDevice.Log("open " + uri);
            Xamarin.Essentials.Launcher.Opened += uri => AndroidDevice.Log("open " + uri);
            Microsoft.AppCenter.Analytics.Analytics.EventTracked += (name, properties) =>
                AndroidDevice.Log("appcenter " + name + (properties != null ? " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}" : ""));
            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, "Xamarin.SendAlert", (page, args) =>
            {
                _dialogs.Add(args);
                AndroidDevice.Log("alert \"" + args.Title + "\": " + args.Message + " " + Buttons(args.Cancel, args.Accept));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_subscriber, "Xamarin.ShowActionSheet", (page, args) =>
            {
                _dialogs.Add(args);
                AndroidDevice.Log("action sheet \"" + args.Title + "\": " + Buttons(new[] { args.Destruction }.Concat(args.Buttons ?? new string[0]).Concat(new[] { args.Cancel }).ToArray()));
            });
        }

        internal static void Load(Application application)
        {
            // Its pages appear after the activity has started, when the UI thread next runs.
            _application = application;
        }

        internal static void Reset()
        {
            _dialogs.Clear();
            _shown = new List<Page>();
            _items = new List<Item>();
            _application = null;
        }

        public static bool HasDialog => _dialogs.Count > 0;

        // The text of the screen: the top page (or popup, or open flyout), then an open dialog.
        public static string Text
        {
            get
            {
                string text = null;
                UiThread.Invoke(() => text = Render());
                return text;
            }
        }

        private static string Buttons(params string[] buttons)
        {
            return string.Join(" ", buttons.Where(b => b != null).Select(b => "[" + b + "]"));
        }

        private static Page TopPage()
        {
            if (_application?.MainPage == null)
            {
                return null;
            }
            var modals = _application.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : _application.MainPage;
        }

        private static IEnumerable<Page> Popups()
        {
            return Rg.Plugins.Popup.Services.PopupNavigation.PopupStack;
        }

        // The page that shows inside a container page.
        private static Page Inner(Page page)
        {
            switch (page)
            {
                case MasterDetailPage flyout:
                    return flyout.IsPresented ? flyout.Master : flyout.Detail;
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case TabbedPage tabs:
                    return tabs.CurrentPage;
                default:
                    return null;
            }
        }

        private static void AddShown(Page page, List<Page> shown)
        {
            if (page == null)
            {
                return;
            }
            shown.Add(page);
            if (page is MasterDetailPage flyout)
            {
                AddShown(flyout.Master, shown);
                AddShown(flyout.Detail, shown);
            }
            else
            {
                AddShown(Inner(page), shown);
            }
        }

        // Pages that stop showing get Disappearing, pages that start showing get Appearing.
        private static void UpdateShownPages()
        {
            var shown = new List<Page>();
            if (!AndroidDevice.IsAsleep)
            {
                AddShown(TopPage(), shown);
                foreach (var popup in Popups())
                {
                    shown.Add(popup);
                }
            }
            var gone = _shown.Where(p => !shown.Contains(p)).ToList();
            var added = shown.Where(p => !_shown.Contains(p)).ToList();
            _shown = shown;
            foreach (var page in gone)
            {
                page.SendDisappearing();
            }
            foreach (var page in added)
            {
                page.IsPlatformEnabled = true;
                if (page.Parent is Application || page.Parent == null)
                {
                    page.Layout(new Rectangle(0, 0, Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height));
                }
                page.SendAppearing();
            }
        }

        // Back goes to the top page (the top modal, else the main page); a modal that keeps
        // nothing is popped.
        internal static bool SendBackButtonPressed()
        {
            var page = TopPage();
            if (page == null)
            {
                return false;
            }
            if (page.SendBackButtonPressed())
            {
                return true;
            }
            if (_application.MainPage.Navigation.ModalStack.Count > 0)
            {
                _application.MainPage.Navigation.PopModalAsync();
                return true;
            }
            return false;
        }

        private static string Render()
        {
            var text = new StringBuilder();
            _items = new List<Item>();
            if (AndroidDevice.IsAsleep)
            {
                return "(the app is in the background; `resume` brings it back)\n";
            }
            var page = Popups().LastOrDefault() ?? TopPage();
            if (page == null)
            {
                return "(no page)\n";
            }
            while (Inner(page) != null)
            {
                page = Inner(page);
            }
            text.Append("== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title) + " ==\n");
            var names = new Dictionary<Element, string>();
            foreach (var field in FieldsOf(page.GetType()))
            {
                if (field.GetValue(page) is Element element && !names.ContainsKey(element))
                {
                    names[element] = field.Name;
                }
            }
            foreach (var toolbarItem in page.ToolbarItems)
            {
                Add("menu", toolbarItem, toolbarItem.Text, null, () => ((IMenuItemController)toolbarItem).Activate(), names, "");
            }
            Walk(page, names, "");
            foreach (var item in _items)
            {
                text.Append(item.Line).Append('\n');
            }
            var fingerprint = Plugin.Fingerprint.CrossFingerprint.Current.PendingRequest;
            if (fingerprint != null)
            {
                text.Append("-- fingerprint prompt: " + fingerprint.Title + " --\n" + fingerprint.Reason + "\n(finger ok|fail)\n");
            }
            var dialog = _dialogs.LastOrDefault();
            if (dialog is AlertArguments alert)
            {
                text.Append("-- alert: " + alert.Title + " --\n" + alert.Message + "\n" + Buttons(alert.Cancel, alert.Accept) + "\n");
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                text.Append("-- action sheet: " + sheet.Title + " --\n" + Buttons(new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Cancel }).ToArray()) + "\n");
            }
            return text.ToString();
        }

        private static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (; type != null && type != typeof(Page); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Element).IsAssignableFrom(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        // x:Name entries of the element's name scope (a page's or a template's).
        private static void AddNames(Element element, Dictionary<Element, string> names)
        {
            if (NameScope.GetNameScope(element) is NameScope scope
                && typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is Dictionary<string, object> entries)
            {
                foreach (var entry in entries)
                {
                    if (entry.Value is Element named && !names.ContainsKey(named))
                    {
                        names[named] = entry.Key;
                    }
                }
            }
        }

        private static Item Add(string kind, Element element, string text, string details, Action tap, Dictionary<Element, string> names, string indent)
        {
            names.TryGetValue(element, out var name);
            var item = new Item { Kind = kind, Name = name, Text = text ?? "", Element = element, Owner = tap == null ? null : GestureOwner(element) ?? element, Tap = tap };
            item.Line = indent + kind + (name != null ? " #" + name : "") + (text != null ? " \"" + text + "\"" : "") + (details != null ? " " + details : "")
                + (tap != null && kind != "button" && kind != "menu" ? " (tap)" : "")
                + (element is VisualElement visual && !visual.IsEnabled ? " (disabled)" : "");
            _items.Add(item);
            return item;
        }

        // The element itself or a parent (up to the page or row) with a tap gesture.
        private static View GestureOwner(Element element)
        {
            for (var current = element; current != null && !(current is Page) && !(current is ListView) && !(current is ItemsView); current = current.Parent)
            {
                if (current is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    return view;
                }
            }
            return null;
        }

        private static Action GestureTap(Element element)
        {
            var owner = GestureOwner(element);
            if (owner == null)
            {
                return null;
            }
            return () => owner.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(owner);
        }

        private static string SourceOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case null: return null;
            }
            try
            {
                return "(" + (PngTitle(source as StreamImageSource) ?? source.GetType().Name) + ")";
            }
            catch (Exception)
            {
                // As Android's image loader does, a stream that throws leaves the image without a picture.
                return null;
            }
        }

        // A picture that comes as bytes is shown by its title, when it is a PNG with a tEXt "Title" chunk.
        private static string PngTitle(StreamImageSource source)
        {
            var png = new System.IO.MemoryStream();
            using (var stream = source?.Stream?.Invoke(System.Threading.CancellationToken.None).Result)
            {
                stream?.CopyTo(png);
            }
            var bytes = png.ToArray();
            // After the signature (8 bytes) come chunks: length (4, big-endian), type (4), data, checksum (4).
            for (var at = 8; bytes.Length > 8 && bytes[1] == 'P' && at + 8 <= bytes.Length;)
            {
                var length = bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
                if (Encoding.ASCII.GetString(bytes, at + 4, 4) == "tEXt")
                {
                    var text = Encoding.Latin1.GetString(bytes, at + 8, Math.Min(length, bytes.Length - at - 8)).Split('\0');
                    if (text.Length > 1 && text[0] == "Title")
                    {
                        return text[1];
                    }
                }
                at += 12 + length;
            }
            return null;
        }

        private static void Walk(Element element, Dictionary<Element, string> names, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            AddNames(element, names);
            switch (element)
            {
                case Label label:
                    // Tap gestures on the spans of FormattedText are not reached here: only the
                    // label's own tap recognizer, or a parent's, answers a tap, whereas Android
                    // handles span taps.
                    Add("label", label, label.FormattedText?.ToString() ?? label.Text, null, GestureTap(label), names, indent);
                    return;
                case Entry entry:
                    Add("entry", entry, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text ?? "", "[" + entry.Placeholder + "]", null, names, indent);
                    return;
                case Editor editor:
                    Add("editor", editor, editor.Text ?? "", "[" + editor.Placeholder + "]", null, names, indent);
                    return;
                case SearchBar search:
                    Add("search", search, search.Text ?? "", "[" + search.Placeholder + "]", () => search.OnSearchButtonPressed(), names, indent);
                    return;
                case Button button:
                    Add("button", button, button.Text ?? SourceOf(button.ImageSource), null, () => { if (button.IsEnabled) button.SendClicked(); }, names, indent);
                    return;
                case ImageButton imageButton:
                    Add("button", imageButton, SourceOf(imageButton.Source), null, () => { if (imageButton.IsEnabled) imageButton.SendClicked(); }, names, indent);
                    return;
                case Image image:
                    Add("image", image, SourceOf(image.Source), null, GestureTap(image), names, indent);
                    return;
                case Switch toggle:
                    Add("switch", toggle, null, toggle.IsToggled ? "on" : "off", null, names, indent);
                    return;
                case CheckBox check:
                    Add("checkbox", check, null, check.IsChecked ? "on" : "off", null, names, indent);
                    return;
                case Picker picker:
                    Add("picker", picker, picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "", "[" + picker.Title + "] of " + Buttons(picker.Items.ToArray()), null, names, indent);
                    return;
                case DatePicker date:
                    // Always yyyy-MM-dd here, whatever the DatePicker's Format; Android shows the
                    // date in that format, "d" by default.
                    Add("date", date, date.Date.ToString("yyyy-MM-dd"), null, null, names, indent);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                    {
                        Add("busy", busy, null, null, null, names, indent);
                    }
                    return;
                case ProgressBar progress:
                    Add("progress", progress, null, (int)(progress.Progress * 100) + "%", null, names, indent);
                    return;
                case WebView web:
                    Add("webview", web, null, WebSource(web.Source) ?? PdfSource(web), null, names, indent);
                    return;
                case Xam.Plugin.WebView.Abstractions.FormsWebView formsWeb:
                    Add("webview", formsWeb, null, formsWeb.Source, null, names, indent);
                    return;
                case ListView list:
                    Add("list", list, null, null, null, names, indent);
                    // Only the header shows; the ListView's Footer, which Android draws after the
                    // rows, is left out here.
                    if (((IListViewController)list).HeaderElement is Element header)
                    {
                        Walk(header, names, indent + "  ");
                    }
                    ListRows(list, names, indent + "  ");
                    return;
                case ItemsView items:
                    Add("list", items, null, null, null, names, indent);
                    ItemsRows(items, names, indent + "  ");
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, names, indent);
            }
        }

        // A web view made for PDFs (its renderer loads the document named by its PDFContent) shows that document.
        private static string PdfSource(WebView web)
        {
            var content = web.GetType().GetProperty("PDFContent")?.GetValue(web) as string;
            return content == null ? null : "(pdf) " + content;
        }

        private static string WebSource(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url: return url.Url;
                case HtmlWebViewSource html: return "(html) " + html.Html;
                default: return null;
            }
        }

        // One row: its texts on one line, then its own tappable elements below it.
        private static void Row(Element list, Element content, string fallback, int number, Action tapRow, Dictionary<Element, string> names, string indent)
        {
            var start = _items.Count;
            var row = Add("row", list, null, null, tapRow, names, indent);
            row.Name = null;
            if (content != null)
            {
                Walk(content, names, indent + "  ");
            }
            var inside = _items.Skip(start + 1).ToList();
            row.Text = fallback ?? string.Join(" | ", inside.Select(i => i.Kind == "progress" ? i.Line.Trim() : i.Text).Where(t => t != ""));
            row.Line = indent + "row " + number + ": " + row.Text;
            var rowOwner = content != null ? GestureOwner(content) : null;
            if (rowOwner != null)
            {
                row.Tap = GestureTap(content);
            }
            // Texts without an action of their own are the row's text; the rest stay on lines of their own.
            _items.RemoveRange(start + 1, inside.Count);
            foreach (var item in inside.Where(i => i.Owner != null && i.Owner != rowOwner || i.Kind == "entry" || i.Kind == "switch" || i.Kind == "checkbox" || i.Kind == "picker" || i.Kind == "date"))
            {
                _items.Add(item);
            }
        }

        private static void ListRows(ListView list, Dictionary<Element, string> names, string indent)
        {
            var groups = list.IsGroupingEnabled ? (list.ItemsSource?.Cast<object>() ?? new object[0]).ToList() : new List<object> { list.ItemsSource ?? new object[0] };
            var number = 0;
            for (var g = 0; g < groups.Count; g++)
            {
                if (list.IsGroupingEnabled)
                {
                    var header = list.GroupHeaderTemplate != null ? ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(g).HeaderContent : null;
                    // Without a GroupHeaderTemplate the header is the group's ToString, even where
                    // GroupDisplayBinding is set, whose text Android would show.
                    Row(list, (header as ViewCell)?.View, header == null ? groups[g]?.ToString() : (header as TextCell)?.Text, 0, null, names, indent);
                    _items.Last(i => i.Kind == "row").Line = indent + "group: " + _items.Last(i => i.Kind == "row").Text;
                }
                var rows = ((IEnumerable)groups[g]).Cast<object>().ToList();
                for (var r = 0; r < rows.Count; r++)
                {
                    // The cells the list keeps for its items (as its renderer shows them), so what the page
                    // changes on a row's views stays until the items change.
                    var cell = list.ItemTemplate != null ? (list.IsGroupingEnabled ? ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(g)[r] : list.TemplatedItems[r]) : list.CreateDefaultCell(rows[r]);
                    cell.BindingContext = rows[r];
                    var groupIndex = g;
                    var rowIndex = r;
                    var text = cell is TextCell textCell ? string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))) : null;
                    Row(list, (cell as ViewCell)?.View, text, ++number, () => list.NotifyRowTapped(groupIndex, rowIndex, cell), names, indent);
                }
            }
        }

        private static void ItemsRows(ItemsView items, Dictionary<Element, string> names, string indent)
        {
            var rows = (items.ItemsSource?.Cast<object>() ?? new object[0]).ToList();
            // Only a string EmptyView shows; an EmptyView that is a view, or an EmptyViewTemplate,
            // which Android shows, is left out here.
            if (rows.Count == 0 && items.EmptyView is string empty)
            {
                Add("label", items, empty, null, null, names, indent);
            }
            // A grouped view shows each group's header, then the group's items.
            if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                var number = 0;
                foreach (var group in rows)
                {
                    // The GroupFooterTemplate is never used, so group footers that Android shows
                    // are left out here.
                    var header = groupable.GroupHeaderTemplate?.CreateContent() as View;
                    if (header != null)
                    {
                        header.BindingContext = group;
                        header.Parent = items;
                    }
                    Row(items, header, header == null ? group?.ToString() : null, 0, null, names, indent);
                    _items.Last(i => i.Kind == "row").Line = indent + "group: " + _items.Last(i => i.Kind == "row").Text;
                    foreach (var item in ((IEnumerable)group).Cast<object>())
                    {
                        ItemRow(items, item, ++number, names, indent);
                    }
                }
                return;
            }
            for (var r = 0; r < rows.Count; r++)
            {
                ItemRow(items, rows[r], r + 1, names, indent);
            }
        }

        private static void ItemRow(ItemsView items, object item, int number, Dictionary<Element, string> names, string indent)
        {
            // A new view is made for the item on every render, so what the page changes on a
            // CollectionView row's views lasts only until Screen.Text is next read; Android's
            // renderer keeps the views of rows in sight.
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            var view = template?.CreateContent() as View;
            if (view != null)
            {
                view.BindingContext = item;
                view.Parent = items;
            }
            Action select = null;
            if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
            {
                // Even in Multiple mode a tap only sets SelectedItem here, where Android adds the
                // item to SelectedItems.
                select = () => selectable.SelectedItem = item;
            }
            Row(items, view, view == null ? item?.ToString() : null, number, select, names, indent);
        }
    }
}
