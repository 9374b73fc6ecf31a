// The platform head: starts the app on the headless platform, then reads commands from standard
// input. Gallery picks and alert answers are read from the same input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EvriDor.ArtistGrid;
using EvriDor.ArtistGrid.Services;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;

// Init has to come first: it sets Device.Info and the platform services and hooks alerts, and the
// app's pages need all of these once LoadApplication builds them.
Platform.Init();
// Maps IPrintService to the stub printer, so DependencyService.Get in the view models finds an
// implementation.
DependencyService.Register<IPrintService, Printer.PrintService>();
// Run builds the app on the message loop and keeps pumping until its posted work is done, so the
// first screen is ready before any command is read.
Platform.MainThread.Run(() => Platform.LoadApplication(new App()));
Console.WriteLine("Artist's Grid: screen, tap N, set N VALUE, menu [Home|Browse|About], back, quit");

string line;
// ReadLine gives null at end of input, which ends the loop and the program.
while ((line = Console.ReadLine()) != null)
{
    // The split makes at most three words, so in "set 2 blue sky" the third word is the whole
    // "blue sky".
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // The controls are collected again for each command, so numbers refer to the screen as it is
    // now and can differ from an earlier printout.
    var controls = Screen.Controls();
    switch (words[0])
    {
        case "screen":
            Screen.Print(controls);
            break;
        // Numbers are one-based, so tap 1 hits controls[0]; a missing or out-of-range number fails
        // the guard and falls to the unknown-command branch.
        case "tap" when words.Length > 1 && int.TryParse(words[1], out var n) && n >= 1 && n <= controls.Count:
            if (controls[n - 1].Tap == null)
                Console.WriteLine($"[{n}] {controls[n - 1].Text} takes no tap");
            else
                Platform.MainThread.Run(() => controls[n - 1].Tap());
            break;
        case "set" when words.Length > 2 && int.TryParse(words[1], out var n) && n >= 1 && n <= controls.Count:
            if (controls[n - 1].Set == null)
                Console.WriteLine($"[{n}] {controls[n - 1].Text} takes no value");
            else
                Platform.MainThread.Run(() => controls[n - 1].Set(words[2]));
            break;
        case "menu":
            // The menu command needs a Shell as the main page; the cast throws otherwise.
            var shell = (Shell)Application.Current.MainPage;
            // Flattens the Shell's items and their sections into one list of ShellContent, the
            // entries the flyout shows.
            var contents = shell.Items.SelectMany(item => item.Items).SelectMany(section => section.Items).ToList();
            if (words.Length == 1)
            {
                // Opens the flyout, as a swipe or the menu icon does on a phone.
                Platform.MainThread.Run(() => shell.FlyoutIsPresented = true);
                Console.WriteLine("flyout: " + string.Join(", ", contents.Select(c => c.Title)));
                break;
            }
            // Titles match without regard to case, so "menu browse" finds Browse; with duplicate
            // titles the first one wins.
            var content = contents.FirstOrDefault(c => string.Equals(c.Title, words[1], StringComparison.OrdinalIgnoreCase));
            if (content == null)
                Console.WriteLine($"no menu item {words[1]}");
            else
                Platform.MainThread.Run(() => ((IShellController)shell).OnFlyoutItemSelected(content));
            break;
        case "back":
            // Starts true so that a popped popup counts as handled; only a page that leaves the
            // back press unhandled ends the program.
            var handled = true;
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                Platform.MainThread.Run(() => PopupNavigation.Instance.PopAsync());
            else
                Platform.MainThread.Run(() => handled = Application.Current.MainPage.SendBackButtonPressed());
            if (!handled)
            {
                Console.WriteLine("app: closed");
                return;
            }
            break;
        case "quit":
            return;
        default:
            Console.WriteLine($"unknown command: {line}");
            break;
    }
}

/// <summary>One numbered control of the screen: what it shows, and how a tap or a value reaches it.</summary>
record Control(string Text, Action Tap, Action<string> Set);

static class Screen
{
    /// <summary>The top popup, else the current page.</summary>
    static Page Top => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Platform.CurrentPage;

    /// <summary>
    /// Toolbar items come first, then the other controls in tree order; a control's number is its
    /// index here plus one, the same order Print shows.
    /// </summary>
    public static List<Control> Controls()
    {
        var page = Top;
        var controls = page.ToolbarItems.Select(item => new Control(
            "toolbar " + item.Text, () => ((IMenuItemController)item).Activate(), null)).ToList();
        Collect(page, controls);
        return controls;
    }

    public static void Print(List<Control> controls)
    {
        var page = Top;
        Console.WriteLine($"== {page.Title} ==");
        foreach (var text in Texts(page))
            Console.WriteLine("  " + text);
        for (var i = 0; i < controls.Count; i++)
            Console.WriteLine($"  [{i + 1}] {controls[i].Text}");
        if (Descendants(page).OfType<ActivityIndicator>().Any(indicator => indicator.IsVisible && indicator.IsRunning))
            Console.WriteLine("  (busy)");
    }

    /// <summary>
    /// Walks depth-first, each child before its own children; an invisible element is dropped with
    /// its whole subtree, so controls inside a hidden layout are not offered.
    /// </summary>
    static IEnumerable<Element> Descendants(Element element) =>
        ((IElementController)element).LogicalChildren.SelectMany(child =>
            child is VisualElement { IsVisible: false } ? Enumerable.Empty<Element>() : new[] { child }.Concat(Descendants(child)));

    /// <summary>
    /// Tappable labels are listed as tabs and captions are part of their button's name, so both are
    /// left out here to avoid printing them twice.
    /// </summary>
    static IEnumerable<string> Texts(Page page) => Descendants(page).OfType<Label>()
        .Where(label => !IsTappable(label) && !IsCaption(label))
        .Select(label => label.Text ?? label.FormattedText?.ToString())
        .Where(text => !string.IsNullOrWhiteSpace(text));

    static bool IsTappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    /// <summary>A label under an icon button, in the same stack, names that button.</summary>
    static bool IsCaption(Label label) => label.Parent is StackLayout stack && stack.Children.OfType<Button>().Any(b => b.Text == null);

    static void Collect(Page page, List<Control> controls)
    {
        foreach (var element in Descendants(page))
        {
            switch (element)
            {
                case Button button:
                    // An icon button without text is named by the first label in its StackLayout,
                    // so an icon above a "Print" label lists as "button Print".
                    var caption = button.Text ?? (button.Parent as StackLayout)?.Children.OfType<Label>().FirstOrDefault()?.Text;
                    controls.Add(new Control("button " + caption, button.SendClicked, null));
                    break;
                case Entry entry:
                    controls.Add(new Control($"entry '{entry.Text}'", null, value => entry.Text = value));
                    break;
                case Switch toggle:
                    // Any value but "on" turns the switch off, so "set 4 yes" leaves it off.
                    controls.Add(new Control("switch " + (toggle.IsToggled ? "on" : "off"), null, value => toggle.IsToggled = value == "on"));
                    break;
                case Stepper stepper:
                    controls.Add(new Control($"stepper {stepper.Value}", null,
                        value => stepper.Value = double.Parse(value, CultureInfo.InvariantCulture)));
                    break;
                case ColorPicker.BaseClasses.ColorPickerViewBase picker:
                    controls.Add(new Control("colour " + picker.SelectedColor.ToHex(), null, value => picker.SelectedColor = Color.FromHex(value)));
                    break;
                case Label label when IsTappable(label):
                    controls.Add(new Control("tab " + label.Text, () => SendTapped(label), null));
                    break;
                case Image image when IsTappable(image):
                    controls.Add(new Control("thumbnail " + Path.GetFileName((image.Source as FileImageSource)?.File), () => SendTapped(image), null));
                    break;
            }
        }
    }

    /// <summary>
    /// Fires every tap recognizer on the view, whatever number of taps it requires.
    /// </summary>
    static void SendTapped(View view)
    {
        foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            recognizer.SendTapped(view);
    }
}
