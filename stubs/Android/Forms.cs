// Stand-in for Xamarin.Forms.Forms.Init of Xamarin.Forms.Platform.Android: the platform services
// Xamarin.Forms needs (main-thread queue, timers, animation ticker, named sizes, system styles),
// Application.Properties kept in a file in the phone's data folder, and alerts and action sheets
// kept open for the phone to show and answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object subscriber = new object();
        static bool initialized;

        public static void Init(Context activity, Bundle bundle)
        {
            // Each start subscribes anew: the phone clears the messaging center at a launch, as a new process has none.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => { lock (PhoneState.Dialogs) PhoneState.Dialogs.Add(args); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) => { lock (PhoneState.Dialogs) PhoneState.Dialogs.Add(args); });
            if (initialized) return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            initialized = true;
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(PhoneState.WidthPixels, PhoneState.HeightPixels);
            public override Size ScaledScreenSize => new Size(PhoneState.WidthPixels / PhoneState.Density, PhoneState.HeightPixels / PhoneState.Density);
            public override double ScalingFactor => PhoneState.Density;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            public bool IsInvokeRequired => !MainThread.IsCurrent;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);
            public Ticker CreateTicker() => new MainThreadTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>The sizes, in sp, of Android's text appearances.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new DataFolder();
            public void OpenUriAction(Uri uri) { lock (PhoneState.OpenedUris) PhoneState.OpenedUris.Add(uri.ToString()); }
            public void QuitApplication() { foreach (var a in PhoneState.Activities.ToList()) a.Finish(); }

            /// <summary>Text is measured at about half an em per character, one line per 1.2 em.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
                var em = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? 14;
                var width = Math.Min(widthConstraint, Math.Max(1, text.Length) * em * 0.5 + 16);
                var lines = Math.Max(1, Math.Ceiling(text.Length * em * 0.5 / Math.Max(1, width)));
                return new SizeRequest(new Size(width, Math.Min(heightConstraint, lines * em * 1.2 + 16)));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainThread.Post(() =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>Signals animations from the main thread about every 16 ms while any run.</summary>
        sealed class MainThreadTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer()
            {
                MainThread.Ticking = true;
                timer = new Timer(_ => MainThread.PostTick(() => SendSignals(-1)), null, 16, 16);
            }

            protected override void DisableTimer() { MainThread.Ticking = false; timer?.Dispose(); timer = null; }
        }

        /// <summary>Label styles for the Device.Styles keys, sized as Android's text appearances.</summary>
        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var d = new ResourceDictionary();
                void Add(string key, double size) => d[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
                Add(Device.Styles.TitleStyleKey, 24); Add(Device.Styles.SubtitleStyleKey, 16); Add(Device.Styles.BodyStyleKey, 16);
                Add(Device.Styles.CaptionStyleKey, 12); Add(Device.Styles.ListItemTextStyleKey, 16); Add(Device.Styles.ListItemDetailTextStyleKey, 14);
                return d;
            }
        }

        /// <summary>Application.Properties, in PropertyStore.forms in the data folder.</summary>
        sealed class PropertiesFile : IDeserializer
        {
            static string Path => System.IO.Path.Combine(PhoneState.DataDir, "PropertyStore.forms");
            static DataContractSerializer Serializer => new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(Path)) return Task.FromResult<IDictionary<string, object>>(null);
                using (var s = File.OpenRead(Path)) return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer.ReadObject(s));
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(PhoneState.DataDir);
                using (var s = File.Create(Path)) Serializer.WriteObject(s, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }

        /// <summary>The app's private storage, a folder in the data folder.</summary>
        sealed class DataFolder : IIsolatedStorageFile
        {
            static string Full(string path) => System.IO.Path.Combine(PhoneState.DataDir, "files", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
