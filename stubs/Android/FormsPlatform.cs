// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init sets the
// platform services (the main thread, timers, named sizes, system resources, Application.Properties
// kept in a file in the Personal folder), and FormsAppCompatActivity.LoadApplication shows the app's
// MainPage in a phone-sized layout, sending Appearing and Disappearing as the main page and a
// tabbed page's current tab change. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResources>();
            DependencyService.Register<IDeserializer, Platform.Android.PropertiesFile>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>The phone's screen, in device-independent units.</summary>
        public static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        public Application Application { get; private set; }
        Page shown;
        readonly List<TabbedPage> tabbed = new List<TabbedPage>();

        protected override void OnCreate(Bundle savedInstanceState) { }

        public void LoadApplication(Application application)
        {
            Application = application;
            application.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    shown?.SendDisappearing();
            };
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
            Show(application.MainPage);
            application.SendStart();
        }

        void Show(Page page)
        {
            shown = page;
            if (page == null)
                return;
            if (page is TabbedPage tabs && !tabbed.Contains(tabs))
            {
                tabbed.Add(tabs);
                Page current = null;
                tabs.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(TabbedPage.CurrentPage))
                        current = tabs.CurrentPage;
                };
                tabs.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName != nameof(TabbedPage.CurrentPage) || shown != tabs || current == tabs.CurrentPage)
                        return;
                    current?.SendDisappearing();
                    tabs.CurrentPage?.Layout(Screen);
                    tabs.CurrentPage?.SendAppearing();
                };
            }
            page.Layout(Screen);
            (page as TabbedPage)?.CurrentPage?.Layout(Screen);
            page.SendAppearing();
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
        /// <summary>
        /// Always Light in this stub, while Forms on Android follows the device's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                    Looper.MainLooper.PostDelayed(Tick, (long)interval.TotalMilliseconds);
            }
            Looper.MainLooper.PostDelayed(Tick, (long)interval.TotalMilliseconds);
        }

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AssemblyLoadContext.GetLoadContext(typeof(Forms).Assembly).Assemblies.ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, while Forms on Android looks the name up among the
        /// platform's colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws here, so anything that needs isolated storage from Forms fails, while on Android
        /// Forms returns the app's isolated store.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only prints the URI, while on Android Forms starts an activity that opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open: " + uri);

        public void QuitApplication() => Looper.MainLooper.Quit();

        /// <summary>Nothing is drawn, so every view asks for a line of text's size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Min(widthConstraint, 100), 20));
    }

    class LooperTicker : Ticker
    {
        bool enabled;

        protected override void EnableTimer()
        {
            enabled = true;
            Looper.MainLooper.PostDelayed(Tick, 16);
        }

        protected override void DisableTimer() => enabled = false;

        void Tick()
        {
            if (!enabled)
                return;
            SendSignals();
            Looper.MainLooper.PostDelayed(Tick, 16);
        }
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed at a 720 by 1280 screen with a scaling factor of 2, matching Screen's 360 by 640,
        /// while on a phone these come from its display.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => FormsAppCompatActivity.Screen.Size;
        public override double ScalingFactor => 2;
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Empty here, so Device.Styles keys such as TitleStyle find nothing, while Forms on
        /// Android fills this dictionary with the platform's text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept in a file in the Personal folder across starts.</summary>
    class PropertiesFile : IDeserializer
    {
        static readonly object fileLock = new object();
        static string Path => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PropertyStore.forms");
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            lock (fileLock)
            {
                if (!File.Exists(Path))
                    return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
                using (Stream s = File.OpenRead(Path))
                    return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)serializer.ReadObject(s));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            lock (fileLock)
            {
                Dictionary<string, object> copy;
                lock (properties)
                    copy = new Dictionary<string, object>(properties);
                using (Stream s = File.Create(Path))
                    serializer.WriteObject(s, copy);
            }
            return Task.CompletedTask;
        }
    }
}
