using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Quanetro.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quanetro.Tests
{
    /// <summary>The content server stand-in on a free loopback port, from its data folder or a copy.</summary>
    public sealed class Server : IDisposable
    {
        public readonly string Url;
        public readonly ContentServer Content;
        public static string Data => Path.Combine(AppContext.BaseDirectory, "data");

        public Server(string data = null)
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
            l.Stop();
            Content = new ContentServer(Url, data ?? Data);
            Content.Start();
        }

        /// <summary>A copy of the data folder without one of its files.</summary>
        public static string DataWithout(string file)
        {
            string copy = Directory.CreateTempSubdirectory("data").FullName;
            foreach (string f in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(copy, Path.GetRelativePath(Data, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            File.Delete(Path.Combine(copy, file));
            return copy;
        }

        public void Dispose() => Content.Stop();
    }

    /// <summary>
    /// The app started from MainActivity on the stand-in phone, in a load context of its own so that
    /// each start is a fresh process of the app; Home is the phone's Personal folder.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        class AppLoadContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string file = Path.Combine(AppContext.BaseDirectory, name.CultureName ?? "", name.Name + ".dll");
                return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
            }
        }

        class Output : TextWriter
        {
            public readonly StringBuilder Text = new StringBuilder();
            public override Encoding Encoding => Encoding.UTF8;
            public override void Write(char value) { lock (Text) Text.Append(value); }
        }

        static readonly Output printed = new Output();
        readonly AppLoadContext context = new AppLoadContext();
        readonly dynamic phone;
        public readonly string Home;
        /// <summary>The app's Personal folder.</summary>
        public string Personal => Path.Combine(Home, "Documents");

        public Phone(string serverUrl, string home = null)
        {
            Console.SetOut(printed);
            Home = home ?? Directory.CreateTempSubdirectory("phone").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("QUANETRO_SERVER", serverUrl);
            Type type = context.LoadFromAssemblyName(typeof(Stubs.Phone).Assembly.GetName()).GetType(typeof(Stubs.Phone).FullName);
            phone = type.GetMethod("Start").Invoke(null, null);
        }

        /// <summary>What the phone has printed: toasts and what happens.</summary>
        public static string Printed { get { lock (printed.Text) return printed.Text.ToString(); } }

        public bool Closed => phone.Closed;

        public string Do(string line) => phone.Do(line);

        /// <summary>Shows the page until it holds every text given, or fails after some seconds.</summary>
        public string WaitFor(params string[] texts) => Wait(shown => texts.All(shown.Contains), string.Join(", ", texts));

        /// <summary>Shows the page until it no longer holds the text.</summary>
        public string WaitWithout(string text) => Wait(shown => !shown.Contains(text), "no " + text);

        string Wait(Func<string, bool> seen, string what)
        {
            string shown = "";
            for (int i = 0; i < 150; i++)
            {
                shown = Do("show");
                if (seen(shown))
                    return shown;
                Thread.Sleep(100);
            }
            throw new Xunit.Sdk.XunitException("the page never showed " + what + ":\n" + shown);
        }

        /// <summary>Swipes the tutorial to its last slide.</summary>
        public void FinishTutorial()
        {
            WaitFor("(tutorial_on.png)");
            for (int i = 0; i < 4; i++)
                Do("swipe");
        }

        /// <summary>The first start: past the update and the tutorial, to the four tabs.</summary>
        public string ToTabs()
        {
            FinishTutorial();
            return WaitFor("tabs:");
        }

        /// <summary>Taps the Info tab, then its row showing the text given.</summary>
        public void OpenFromInfo(string row)
        {
            Do("tap INFO");
            WaitFor(row);
            Do("tap " + row);
        }

        /// <summary>Runs a static method of the tests inside the app's process, on its main thread.</summary>
        public string Run(string method)
        {
            MethodInfo m = context.LoadFromAssemblyName(typeof(Phone).Assembly.GetName()).GetType(typeof(InApp).FullName).GetMethod(method);
            return phone.OnMain((Func<string>)Delegate.CreateDelegate(typeof(Func<string>), m));
        }

        public void Dispose()
        {
            Type looper = context.LoadFromAssemblyName(typeof(Android.OS.Looper).Assembly.GetName()).GetType(typeof(Android.OS.Looper).FullName);
            ((dynamic)looper.GetProperty("MainLooper").GetValue(null)).Quit();
        }
    }
}
