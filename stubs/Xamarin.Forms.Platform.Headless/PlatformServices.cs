// Stand-in for the phone's platform services: named sizes, timers, the main thread, the Light theme
// and a rough text measure, for a screen that is never drawn.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Headless
{
    class PlatformServices : IPlatformServices
    {
        readonly MainThread _mainThread;

        public PlatformServices(MainThread mainThread) => _mainThread = mainThread;

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        /// <summary>
        /// Fixed at Light here, whatever the host's setting; a real platform reports the device's
        /// current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(_ => action(), null);

        public Ticker CreateTicker() => new TimerTicker(_mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 16;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Always throws in this stub, where the real platform service downloads the stream from
        /// the URI.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            throw new NotSupportedException("No network on the headless platform: " + uri);

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("No isolated storage on the headless platform.");

        public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainThread.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => Console.WriteLine("app: quit");

        /// <summary>Text is measured at half its font size a character, one line high.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Measures only Label or Button text by arithmetic, not through a native renderer: 10
            // characters at font size 16 give min(widthConstraint, 80) wide and max(40, 24) = 40
            // high.
            var text = (view as Label)?.Text ?? (view as Label)?.FormattedText?.ToString() ?? (view as Button)?.Text ?? "";
            var fontSize = (view as Label)?.FontSize ?? 16;
            var width = Math.Min(widthConstraint, Math.Max(40, text.Length * fontSize / 2));
            return new SizeRequest(new Size(width, Math.Max(40, fontSize * 1.5)));
        }

        class TimerTicker : Ticker
        {
            readonly MainThread _mainThread;
            Timer _timer;

            public TimerTicker(MainThread mainThread) => _mainThread = mainThread;

            protected override void EnableTimer() =>
                _timer = new Timer(_ => _mainThread.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }
    }
}
