// Stands in for the user's fingers on the device: the input commands of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static partial class Screen
    {
        // How long one command may keep the app busy before the screen is shown anyway.
        public static TimeSpan CommandLimit { get; set; } = TimeSpan.FromSeconds(30);

        // Runs one command and waits until the app is idle; returns null, or what could not be done.
        public static string Do(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string error = null;
            switch (verb)
            {
                case "":
                case "show":
                    break;
                case "wait":
                    UiThread.Wait(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    break;
                case "sleep":
                    UiThread.Invoke(AndroidDevice.Sleep);
                    break;
                case "resume":
                    // The device stays away for the given seconds (timers and alarms run meanwhile).
                    if (rest != "")
                    {
                        UiThread.Wait(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    }
                    UiThread.Invoke(AndroidDevice.Resume);
                    break;
                default:
                    UiThread.Invoke(() => error = Run(verb, rest));
                    break;
            }
            UiThread.WaitForIdle(CommandLimit, () => HasDialog || Popups().Any() || Plugin.Fingerprint.CrossFingerprint.Current.IsWaiting);
            return error;
        }

        private static string Run(string verb, string rest)
        {
            Render();
            switch (verb)
            {
                case "tap":
                    var tapped = Find(rest, i => i.Tap != null);
                    if (tapped == null)
                    {
                        return "nothing to tap called '" + rest + "'";
                    }
                    tapped.Tap();
                    return null;
                case "type":
                    return WithTarget(rest, i => i.Kind == "entry" || i.Kind == "editor" || i.Kind == "search", (item, text) =>
                    {
                        ((InputView)item.Element).Text = text;
                        return null;
                    });
                case "pick":
                    return WithTarget(rest, i => i.Kind == "picker", (item, text) =>
                    {
                        var picker = (Picker)item.Element;
                        var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(p => string.Equals(p, text, StringComparison.OrdinalIgnoreCase)));
                        if (index < 0)
                        {
                            return "no item '" + text + "' in the picker";
                        }
                        picker.SelectedIndex = index;
                        return null;
                    });
                case "date":
                    return WithTarget(rest, i => i.Kind == "date", (item, text) =>
                    {
                        ((DatePicker)item.Element).Date = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        return null;
                    });
                case "toggle":
                    // A switch without a name is found by the label before it.
                    var toggled = Find(rest, i => i.Kind == "switch" || i.Kind == "checkbox")
                        ?? _items.SkipWhile(i => !(i.Kind == "label" && Same(rest, i.Text))).FirstOrDefault(i => i.Kind == "switch" || i.Kind == "checkbox");
                    switch (toggled?.Element)
                    {
                        case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return null;
                        case CheckBox check: check.IsChecked = !check.IsChecked; return null;
                        default: return "no switch called '" + rest + "'";
                    }
                case "answer":
                    return Answer(rest);
                case "back":
                    if (HasDialog)
                    {
                        // Back dismisses an open dialog as its cancel button does.
                        var dialog = _dialogs.Last();
                        return Answer(dialog is AlertArguments alert ? alert.Cancel : ((ActionSheetArguments)dialog).Cancel);
                    }
                    AndroidDevice.Activity.OnBackPressed();
                    return null;
                case "finger":
                    // With a prompt open the finger answers it; otherwise ok enrols a finger and fail removes it.
                    var ok = rest == "ok";
                    if (!Plugin.Fingerprint.CrossFingerprint.Current.Answer(ok))
                    {
                        Plugin.Fingerprint.CrossFingerprint.Current.IsAvailable = ok;
                    }
                    return null;
                case "photo":
                    if (!System.IO.File.Exists(rest))
                    {
                        return "no file " + rest;
                    }
                    AndroidDevice.ChoosePhoto(rest);
                    return null;
                case "gps":
                    var position = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    ((Plugin.Geolocator.GeolocatorImplementation)Plugin.Geolocator.CrossGeolocator.Current)
                        .SetPosition(double.Parse(position[0], CultureInfo.InvariantCulture), double.Parse(position[1], CultureInfo.InvariantCulture));
                    return null;
                case "network":
                    Plugin.Connectivity.CrossConnectivity.Current.IsConnected = rest == "on";
                    return null;
                case "scroll":
                    // The list scrolled to its end: its last row appears.
                    var scrolled = Find(rest, i => i.Kind == "list")?.Element as ListView;
                    var last = scrolled?.ItemsSource?.Cast<object>().LastOrDefault();
                    if (last == null)
                    {
                        return "no list with rows called '" + rest + "'";
                    }
                    // Only the last row gets ItemAppearing, wrapped in a new TextCell rather than
                    // the list's own cell. A real ListView scrolled to its end raises
                    // ItemAppearing for each row that comes into view.
                    scrolled.SendCellAppearing(new TextCell { BindingContext = last });
                    return null;
                case "notifications":
                    // The device's notification setting for this app.
                    AndroidDevice.NotificationsEnabled = rest == "on";
                    return null;
                case "install":
                    AndroidDevice.InstalledPackages.Add(rest);
                    return null;
                case "permission":
                    // `permission <name> granted|denied`: a permission of Plugin.Permissions (storage, location)
                    // or of Xamarin.Essentials (camera, storageread, storagewrite).
                    var answer = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var granted = answer.Length == 2 && answer[1] == "granted";
                    var essential = typeof(Xamarin.Essentials.Permissions).GetNestedTypes().FirstOrDefault(t => !t.IsAbstract && Same(answer[0], t.Name));
                    if (Enum.TryParse<Plugin.Permissions.Abstractions.Permission>(answer[0], true, out var permission))
                    {
                        Plugin.Permissions.CrossPermissions.Current.SetStatus(permission, granted ? Plugin.Permissions.Abstractions.PermissionStatus.Granted : Plugin.Permissions.Abstractions.PermissionStatus.Denied);
                        return null;
                    }
                    if (essential == null)
                    {
                        return "no permission '" + rest + "'";
                    }
                    typeof(Xamarin.Essentials.Permissions).GetMethod("SetStatus").MakeGenericMethod(essential)
                        .Invoke(null, new object[] { granted ? Xamarin.Essentials.PermissionStatus.Granted : Xamarin.Essentials.PermissionStatus.Denied });
                    return null;
                default:
                    return "unknown command '" + verb + "'";
            }
        }

        private static string Answer(string button)
        {
            var dialog = _dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert when Same(button, alert.Accept):
                    _dialogs.Remove(dialog);
                    alert.SetResult(true);
                    return null;
                case AlertArguments alert when Same(button, alert.Cancel):
                    _dialogs.Remove(dialog);
                    alert.SetResult(false);
                    return null;
                case ActionSheetArguments sheet when new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Any(b => Same(button, b)):
                    _dialogs.Remove(dialog);
                    sheet.SetResult(new[] { sheet.Cancel, sheet.Destruction }.Concat(sheet.Buttons).First(b => Same(button, b)));
                    return null;
                case null:
                    return "no alert is open";
                default:
                    return "the alert has no button '" + button + "'";
            }
        }

        private static bool Same(string a, string b)
        {
            return b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        // The element named (x:Name, with or without '#'), else the one whose text is the target, else whose text holds it.
        private static Item Find(string target, Func<Item, bool> filter)
        {
            var candidates = _items.Where(filter).ToList();
            // "row N: <target>": the target among the elements shown under row N.
            var inRow = System.Text.RegularExpressions.Regex.Match(target, @"^row (\d+): (.+)$");
            var row = inRow.Success ? _items.FindIndex(i => i.Kind == "row" && i.Line.TrimStart().StartsWith("row " + inRow.Groups[1].Value + ":")) : -1;
            if (row >= 0)
            {
                candidates = _items.Skip(row + 1).TakeWhile(i => i.Kind != "row").Where(filter).ToList();
                target = inRow.Groups[2].Value;
            }
            var name = target.TrimStart('#');
            return candidates.FirstOrDefault(i => Same(name, i.Name))
                ?? candidates.FirstOrDefault(i => Same(target, i.Text) || Same(target, Placeholder(i)))
                ?? candidates.FirstOrDefault(i => target != "" && i.Text.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private static string Placeholder(Item item)
        {
            switch (item.Element)
            {
                case InputView input: return input.Placeholder;
                case Picker picker: return picker.Title;
                default: return null;
            }
        }

        // "<target> <value>": the target is a name or placeholder (of one or more words, or in quotes).
        private static string WithTarget(string rest, Func<Item, bool> filter, Func<Item, string, string> act)
        {
            var candidates = _items.Where(filter).ToList();
            if (rest.StartsWith("\""))
            {
                var end = rest.IndexOf('"', 1);
                var quoted = end > 0 ? Find(rest.Substring(1, end - 1), filter) : null;
                return quoted == null ? "nothing called " + rest : act(quoted, rest.Substring(end + 1).Trim());
            }
            var words = rest.Split(' ');
            for (var count = words.Length; count >= 1; count--)
            {
                var target = string.Join(" ", words.Take(count)).TrimStart('#');
                var item = candidates.FirstOrDefault(i => Same(target, i.Name) || Same(target, Placeholder(i)));
                if (item != null)
                {
                    return act(item, string.Join(" ", words.Skip(count)));
                }
            }
            return "nothing called '" + words[0] + "'";
        }
    }
}
