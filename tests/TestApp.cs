using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SkiaSharp;
using EvriDor.ArtistGrid;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvriDor.ArtistGrid.Tests
{
    /// <summary>
    /// Starts the app on the headless platform as the host does, with the phone's storage in a
    /// temporary home, and records what the app prints.
    /// </summary>
    static class TestApp
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "artistgrid-tests-" + Guid.NewGuid().ToString("N"));
        static bool _PlatformStarted;

        public static StringWriter Output { get; private set; } = new StringWriter();

        [ModuleInitializer]
        internal static void UseTemporaryHome()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
        }

        public static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>Starts a fresh App; input holds the lines the user will type (gallery picks, alert answers).</summary>
        public static void Start(string input = "")
        {
            if (!_PlatformStarted)
            {
                Platform.Init();
                _PlatformStarted = true;
            }
            Output = new StringWriter();
            Console.SetOut(Output);
            Console.SetIn(new StringReader(input));
            Platform.MainThread.Run(() => Platform.LoadApplication(new App()));
        }

        public static void Type(string input) => Console.SetIn(new StringReader(input));

        public static void Run(Action action) => Platform.MainThread.Run(action);

        public static void WaitFor(Func<bool> condition) =>
            Assert.True(Platform.MainThread.RunUntil(condition, TimeSpan.FromSeconds(20)), "timed out");

        public static Shell Shell => (Shell)Application.Current.MainPage;

        public static Page Page => Platform.CurrentPage;

        /// <summary>Writes a PNG of the given size in the temporary home and returns its path.</summary>
        public static string Png(string name, int width, int height)
        {
            var path = Path.Combine(Home, name);
            using (var bitmap = new SKBitmap(width, height))
            using (var canvas = new SKCanvas(bitmap))
            using (var file = File.Create(path))
            {
                canvas.Clear(SKColors.White);
                bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
            }
            return path;
        }

        public static SKSizeI SizeOf(string path)
        {
            using (var codec = SKCodec.Create(path))
                return codec.Info.Size;
        }

        /// <summary>Starts the work on the main thread, as the app would, and waits for its result.</summary>
        public static T Wait<T>(Func<Task<T>> start)
        {
            Task<T> task = null;
            WaitFor(() => (task = task ?? start()).IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        public static void Wait(Func<Task> start) => Wait(async () => { await start(); return 0; });

        public static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>The top popup, else the current page.</summary>
        public static Page Top => PopupNavigation.Instance.PopupStack.LastOrDefault() ?? Page;

        /// <summary>Taps the toolbar item, or the button, with this text or caption.</summary>
        public static void Tap(string text) => Run(() =>
        {
            var item = Top.ToolbarItems.FirstOrDefault(toolbarItem => toolbarItem.Text == text);
            if (item != null)
                ((IMenuItemController)item).Activate();
            else
                Descendants(Top).OfType<Button>().Single(button => button.Text == text
                    || (button.Text == null && (button.Parent as StackLayout)?.Children.OfType<Label>().Any(label => label.Text == text) == true)).SendClicked();
        });

        /// <summary>Taps a view through its tap recognizer, as a finger would.</summary>
        public static void TapView(View view) => Run(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));

        public static void Menu(string title) => Run(() => ((IShellController)Shell).OnFlyoutItemSelected(
            Shell.Items.SelectMany(item => item.Items).SelectMany(section => section.Items).Single(content => content.Title == title)));
    }
}
