// Stand-in for the phone's screen: a headless Xamarin.Forms platform. It shows the application's
// pages (creates, enables, lays out at the screen size and sends Appearing), answers alerts from
// standard input and keeps the phone's storage folders.
using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Headless
{
    public static class Platform
    {
        public static MainThread MainThread { get; } = new MainThread();

        public static void Init()
        {
            Device.Info = new ScreenInfo();
            Device.PlatformServices = new PlatformServices(MainThread);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Platform), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}]");
                var answer = Console.ReadLine()?.Trim();
                alert.SetResult(alert.Accept != null && string.Equals(answer, alert.Accept, StringComparison.OrdinalIgnoreCase));
            });
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create);
        }

        public static void LoadApplication(Application application)
        {
            Application.Current = application;
            Show(application.MainPage);
            if (application.MainPage is Shell shell)
            {
                shell.Navigated += (sender, e) => ShowCurrentPage(shell);
                shell.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "CurrentState")
                        ShowCurrentPage(shell);
                };
                ShowCurrentPage(shell);
            }
        }

        /// <summary>The page the user sees: the Shell's current page, else the main page.</summary>
        public static Page CurrentPage => (Application.Current.MainPage as Shell)?.CurrentPage ?? Application.Current.MainPage;

        /// <summary>Enables the page and all below it, lays it out at the screen size, and sends Appearing.</summary>
        public static void Show(Page page)
        {
            Enable(page);
            page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            page.SendAppearing();
        }

        static void ShowCurrentPage(Shell shell)
        {
            var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
            if (content == null)
                return;
            ((IShellContentController)content).GetOrCreateContent();
            if (shell.CurrentPage != null)
                Show(shell.CurrentPage);
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
