// The stand-in phone: it starts the activity marked MainLauncher, as Android does, runs the app's
// main thread, and takes what a person would do as typed lines:
//   show                        the current page's visible texts and pictures (tab titles too)
//   tap X                       the view named X, or showing text X, or the tab titled X
//   swipe                       the page's carousel, one item on
//   type X TEXT                 into the entry or editor named X
//   beacon MINOR MAJOR RSSI POWER …       one ranging reading of the stand-in beacon radio
//   telemetry ID TEMPERATURE BATTERY% VOLTAGE RSSI …   one telemetry reading of the radio
// It prints toasts, and ends when the app closes or input ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Activity = Android.App.Activity;
using ActivityAttribute = Android.App.ActivityAttribute;
using Android.OS;
using EstimoteSdk.Recognition.Packets;
using EstimoteSdk.Service;
using Xamarin.Forms;

namespace Quanetro.Stubs
{
    public class Phone
    {
        public Activity Activity { get; private set; }
        public bool Closed => Looper.MainLooper.HasQuit;

        /// <summary>Starts the launcher activity on a new main thread.</summary>
        public static Phone Start()
        {
            var phone = new Phone();
            // The app's Personal folder, which .NET gives here as the home's Documents folder when it exists.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
            var context = AssemblyLoadContext.GetLoadContext(typeof(Phone).Assembly);
            // The app's assemblies are those built against Android (Mono.Android) beside the phone.
            Type launcher = Directory.GetFiles(Path.GetDirectoryName(typeof(Phone).Assembly.Location), "*.dll")
                .Select(f => context.LoadFromAssemblyName(AssemblyName.GetAssemblyName(f)))
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
                .SelectMany(a => a.GetTypes())
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            new Thread(Looper.MainLooper.Loop) { IsBackground = true, Name = "main" }.Start();
            phone.OnMain(() =>
            {
                phone.Activity = (Activity)Activator.CreateInstance(launcher);
                phone.Activity.PerformCreate(null);
                return "";
            });
            return phone;
        }

        /// <summary>Runs work on the main thread and gives back what it returns.</summary>
        public string OnMain(Func<string> work)
        {
            string result = null;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try { result = work(); }
                    catch (Exception ex) { error = ex; }
                    done.Set();
                });
                while (!done.Wait(100))
                    if (Closed)
                        return "";
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        /// <summary>One typed line; gives back what the phone prints for it.</summary>
        public string Do(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return "";
            string rest = line.Trim().Substring(w[0].Length).Trim();
            switch (w[0])
            {
                case "show": return OnMain(Show);
                case "tap": return OnMain(() => Tap(rest));
                case "swipe": return OnMain(Swipe);
                case "type": return OnMain(() => Type(w[1], rest.Substring(w[1].Length).Trim()));
                case "beacon":
                    var beacons = new List<Beacon>();
                    for (int i = 1; i + 3 < w.Length; i += 4)
                        beacons.Add(new Beacon { Minor = int.Parse(w[i]), Major = int.Parse(w[i + 1]), Rssi = int.Parse(w[i + 2]), MeasuredPower = int.Parse(w[i + 3]) });
                    return OnMain(() => { BeaconRadio.Receive(beacons); return ""; });
                case "telemetry":
                    var telemetries = new List<EstimoteTelemetry>();
                    for (int i = 1; i + 4 < w.Length; i += 5)
                        telemetries.Add(new EstimoteTelemetry { DeviceId = new DeviceId(w[i]), Temperature = double.Parse(w[i + 1], CultureInfo.InvariantCulture), BatteryPercentage = int.Parse(w[i + 2]), BatteryVoltage = double.Parse(w[i + 3], CultureInfo.InvariantCulture), Rssi = int.Parse(w[i + 4]) });
                    return OnMain(() => { BeaconRadio.ReceiveTelemetry(telemetries); return ""; });
                default: return "unknown: " + w[0] + "\n";
            }
        }

        Page Current
        {
            get
            {
                Page page = Application.Current?.MainPage;
                return page is TabbedPage tabs ? tabs.CurrentPage : page;
            }
        }

        string Show()
        {
            var text = new StringBuilder();
            if (Application.Current?.MainPage is TabbedPage tabs)
                text.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
            foreach (Element e in Visible(Current))
            {
                string shown = Shown(e);
                if (!string.IsNullOrEmpty(shown))
                    text.AppendLine(shown);
            }
            return text.ToString();
        }

        /// <summary>What a person sees of a view: its text, or its picture.</summary>
        static string Shown(Element e)
        {
            switch (e)
            {
                case Label l: return l.Text;
                case Entry en: return "[" + en.Placeholder + ": " + en.Text + "]";
                case Editor ed: return "[" + ed.Text + "]";
                case DatePicker d: return "[" + d.Date.ToString(d.Format) + "]";
                case Image i when i.Source is FileImageSource f: return "(" + f.File + ")";
                case Image i when i.Source is StreamImageSource s:
                    using (Stream st = s.Stream(CancellationToken.None).Result)
                    using (var ms = new MemoryStream())
                    {
                        st.CopyTo(ms);
                        return "(picture, " + ms.Length + " bytes)";
                    }
                case CarouselView c: return "(" + (c.Position + 1) + " of " + Items(c).Count + ")";
                default: return null;
            }
        }

        static IList Items(CarouselView c) => (c.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>The visible views of a page, in order; a carousel shows its current item.</summary>
        static IEnumerable<Element> Visible(Element e)
        {
            if (e == null || (e is VisualElement v && (!v.IsVisible || v.Opacity <= 0)))
                yield break;
            yield return e;
            IEnumerable<Element> children = ((IElementController)e).LogicalChildren;
            if (e is CarouselView c)
            {
                IList items = Items(c);
                children = Enumerable.Empty<Element>();
                if (c.ItemTemplate != null && c.Position >= 0 && c.Position < items.Count)
                {
                    var item = (View)c.ItemTemplate.CreateContent();
                    item.BindingContext = items[c.Position];
                    children = new[] { item };
                }
            }
            foreach (Element child in children)
                foreach (Element seen in Visible(child))
                    yield return seen;
        }

        string Tap(string what)
        {
            List<Element> visible = Visible(Current).ToList();
            Element target = Current?.FindByName<Element>(what);
            if (target == null || !visible.Contains(target))
                target = visible.FirstOrDefault(e => Shown(e) == what);
            if (target == null && Application.Current?.MainPage is TabbedPage tabs)
            {
                Page tab = tabs.Children.FirstOrDefault(c => c.Title == what);
                if (tab != null)
                {
                    tabs.CurrentPage = tab;
                    return "";
                }
            }
            for (Element e = target; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    return "";
                }
            }
            return target == null ? "nothing shows " + what + "\n" : "nothing happens\n";
        }

        string Swipe()
        {
            var carousel = Visible(Current).OfType<CarouselView>().FirstOrDefault();
            if (carousel == null)
                return "nothing to swipe\n";
            if (carousel.Position < Items(carousel).Count - 1)
                carousel.Position++;
            return "";
        }

        string Type(string name, string text)
        {
            var input = Current?.FindByName<InputView>(name);
            if (input == null)
                return "no entry " + name + "\n";
            input.Text = text;
            return "";
        }

        public static void Main(string[] args)
        {
            Phone phone = Start();
            var input = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && !phone.Closed)
                    Console.Write(phone.Do(line));
                Looper.MainLooper.Quit();
            }) { IsBackground = true };
            input.Start();
            while (!phone.Closed)
                Thread.Sleep(100);
            Console.WriteLine("the app has closed");
        }
    }
}
