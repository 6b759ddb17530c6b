// Stands in for the phone's part: what Xamarin.Forms' Android platform (Forms.Init) gives the
// shared code — platform services, device info, system resources, the animation ticker and the
// app's isolated storage. Nothing reaches the network.

using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrainO.Device
{
    /// <summary>
    /// Xamarin.Forms' platform services on the stand-in phone: the main thread is the current
    /// <see cref="MainLoop"/>, sizes are measured roughly from text, links and streams stay local.
    /// </summary>
    internal sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return !MainLoop.Current.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return "StandIn"; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Current.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LoopTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>
        /// Android's text sizes in dp.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <summary>
        /// Reads local files only; anything else is printed and gives no stream.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile && File.Exists(uri.LocalPath))
            {
                return Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));
            }

            Console.WriteLine("[net] not fetched: " + uri);
            return Task.FromResult<Stream>(null);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("[open] " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            MainLoop.Current.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            Console.WriteLine("[app] quit");
        }

        /// <summary>
        /// A rough size: text at 0.55 of the font size per character, wrapped to the width.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double fontSize = 14;
            double padding = 0;
            if (view is Label label)
            {
                text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
                fontSize = label.FontSize;
            }
            else if (view is Button button)
            {
                text = button.Text;
                fontSize = button.FontSize;
                padding = 16;
            }

            if (text == null)
            {
                return new SizeRequest(new Size(40, 40));
            }

            double width = (text.Length * fontSize * 0.55) + (2 * padding);
            double lines = 1;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }

            return new SizeRequest(new Size(width, (lines * fontSize * 1.3) + (2 * padding)));
        }
    }

    /// <summary>
    /// Screen size and density of a 360 x 640 dp phone at density 3.
    /// </summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(ScaledScreenSize.Width * ScalingFactor, ScaledScreenSize.Height * ScalingFactor); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(App.ScreenWidth, App.ScreenHeight); }
        }

        public override double ScalingFactor
        {
            get { return 3; }
        }
    }

    /// <summary>
    /// The platform's system styles: none.
    /// </summary>
    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// The animation ticker, driven by a 16 ms timer on the main loop.
    /// </summary>
    internal sealed class LoopTicker : Ticker
    {
        private bool running;
        private int generation;

        /// <summary>
        /// Starts the timer again on the current loop (a new phone) when animations are running.
        /// </summary>
        internal void Rearm()
        {
            if (running)
            {
                EnableTimer();
            }
        }

        protected override void EnableTimer()
        {
            running = true;
            int current = ++generation;
            MainLoop.Current.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (!running || current != generation)
                {
                    return false;
                }

                SendSignals(16);
                return running && current == generation;
            });
        }

        protected override void DisableTimer()
        {
            running = false;
        }
    }

    /// <summary>
    /// The app's isolated storage: a folder in the personal folder.
    /// </summary>
    internal sealed class FolderStorage : IIsolatedStorageFile
    {
        private static string Root
        {
            get
            {
                string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                return Path.Combine(personal, ".isolated");
            }
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Path.Combine(Root, path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Path.Combine(Root, path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Path.Combine(Root, path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(Root, path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            string full = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            return Task.FromResult<Stream>(new FileStream(full, mode, access, share));
        }
    }
}
