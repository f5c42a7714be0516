// Stand-in for the parts of the Android API that the head calls, doing what the device would do:
// the activity and its window, the main thread (Looper), permissions answered granted, the package's
// version read from the head's AndroidManifest.xml, toasts printed, a media player that plays from
// Start until Stop or Reset, and Java file streams that open the real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateChecked = 16842912;
            public const int StateEnabled = 16842910;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    /// <summary>Android's log; the head names the namespace only.</summary>
    public static class Log { }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { M = 23, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at P (API 28) in this stub, whereas Android reports the device's own API
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    /// <summary>
    /// The app's main thread: runs posted work and delayed work in order, one at a time, until Quit.
    /// Async continuations started on it come back to it.
    /// </summary>
    public class Looper : SynchronizationContext
    {
        public static Looper MainLooper { get; } = new Looper();
        readonly List<(DateTime at, long seq, Action work)> queue = new List<(DateTime, long, Action)>();
        long seq;
        bool quit;
        public Thread Thread { get; private set; }
        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => d(state);

        public void Post(Action work) => PostDelayed(work, 0);

        public void PostDelayed(Action work, long delayMillis)
        {
            lock (queue)
            {
                queue.Add((DateTime.UtcNow.AddMilliseconds(delayMillis), seq++, work));
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>Runs the queue on the calling thread until Quit.</summary>
        public void Loop()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            while (true)
            {
                Action work;
                lock (queue)
                {
                    while (true)
                    {
                        if (quit)
                            return;
                        var next = queue.OrderBy(q => q.at).ThenBy(q => q.seq).FirstOrDefault();
                        var wait = next.work == null ? TimeSpan.FromMilliseconds(-1) : next.at - DateTime.UtcNow;
                        if (next.work != null && wait <= TimeSpan.Zero)
                        {
                            queue.Remove(next);
                            work = next.work;
                            break;
                        }
                        Monitor.Wait(queue, wait < TimeSpan.Zero ? Timeout.InfiniteTimeSpan : wait);
                    }
                }
                try { work(); }
                catch (Exception ex) { Console.WriteLine("exception on the main thread: " + ex); }
            }
        }

        public void Quit()
        {
            lock (queue)
            {
                quit = true;
                Monitor.PulseAll(queue);
            }
        }

        public bool HasQuit { get { lock (queue) return quit; } }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum LaunchMode { SingleTop = 1 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageInfo
    {
        public string VersionName;
        public int VersionCode;
    }

    /// <summary>Reads the package from the head's AndroidManifest.xml, copied beside the app.</summary>
    public class PackageManager
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        internal static XElement Manifest => XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            XElement m = Manifest;
            // Both arguments are ignored here, so any package name gives the manifest's version,
            // where Android throws NameNotFoundException for a package that is not installed.
            return new PackageInfo { VersionName = (string)m.Attribute(android + "versionName"), VersionCode = (int)m.Attribute(android + "versionCode") };
        }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        /// <summary>
        /// The states and colors are dropped in this stub, while Android keeps them and picks a
        /// color by the view's state.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) { }
    }
}

namespace Android.Content
{
    public class Context
    {
        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
        public string PackageName => (string)Android.Content.PM.PackageManager.Manifest.Attribute("package");
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public static class Application
    {
        public static Android.Content.Context Context { get; internal set; } = new Android.Content.Context();
    }

    public class Activity : Android.Content.Context
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
        public int Theme { get; private set; }

        /// <summary>What the system does to start the activity: its OnCreate, on the main thread.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            // The stub makes Application.Context the activity itself, whereas on Android it is the
            // application's own context, which outlives its activities.
            Application.Context = this;
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        public void SetTheme(int resid) => Theme = resid;

        /// <summary>
        /// Always Granted in this stub, while Android answers Denied for a permission the person
        /// has not granted.
        /// </summary>
        public Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;

        /// <summary>The person grants every permission asked.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Android.OS.Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray()));
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }

        /// <summary>Closes the app: this activity and the ones below it.</summary>
        public void FinishAffinity() => Android.OS.Looper.MainLooper.Quit();
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { Fullscreen = 1024 }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        /// <summary>
        /// Alpha is forced to FF, so "#80FF0000" gives FFFF0000 here where Android keeps the 80;
        /// color names, which Android also accepts, throw a FormatException in Convert.ToUInt32.
        /// </summary>
        public static Color ParseColor(string colorString) => new Color(unchecked((int)(0xFF000000 | Convert.ToUInt32(colorString.TrimStart('#'), 16))));
        public static explicit operator int(Color c) => c.argb;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>Prints its text where the phone shows what happens.</summary>
    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine("toast: " + text);
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// Turns on at once and returns true in this stub, while Android's enable() only starts
        /// turning the adapter on and IsEnabled becomes true later.
        /// </summary>
        public bool Enable() => IsEnabled = true;
    }
}

namespace Android.Media
{
    /// <summary>Prepares the given file and is playing from Start until Stop or Reset.</summary>
    public class MediaPlayer
    {
        Java.IO.FileDescriptor source;
        public bool IsPlaying { get; private set; }
        public event EventHandler Prepared;

        public void SetDataSource(Java.IO.FileDescriptor fd) => source = fd;

        public void Prepare()
        {
            if (source == null)
                throw new InvalidOperationException("no data source");
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void Start() => IsPlaying = true;
        public void Stop() => IsPlaying = false;

        public void Reset()
        {
            IsPlaying = false;
            source = null;
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
        /// <summary>
        /// Does nothing here, while in Xamarin.Android it releases the handle to the Java object.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Java.IO
{
    public class File
    {
        public string Path { get; }
        public File(string path) { Path = path; }
    }

    public class FileDescriptor
    {
        internal readonly Stream stream;
        internal FileDescriptor(Stream stream) { this.stream = stream; }
    }

    public class FileInputStream
    {
        public FileDescriptor FD { get; }
        public FileInputStream(File file) { FD = new FileDescriptor(System.IO.File.OpenRead(file.Path)); }
        public void Close() => FD.stream.Dispose();
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly string name;
        Locale(string name) { this.name = name; }
        /// <summary>The phone's language, from the machine's.</summary>
        public static Locale Default => new Locale(System.Globalization.CultureInfo.InstalledUICulture.Name.Replace('-', '_'));
        public override string ToString() => name;
    }
}
