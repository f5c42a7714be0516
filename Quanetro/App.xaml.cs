/*
 * Root of the Xamarin.Forms app: construction starts an update check and shows Intro, and
 * AvviaApplicazione later picks the tutorial, a maintenance page or the main four-tab bottom UI.
 * The tab container and the Home page are held in static fields so that ApriOpera and
 * ApriSchedaSuInfo can rebuild the tabs while reusing the same Home instance. Beacon ranging
 * events drive navigation: two special keys jump to the vote page or the Territorio tab, and any
 * other beacon is looked up in the local database and opened as an Opera. AvviaAppAsync must have
 * run before any rebuild or beacon navigation, because those steps use tabs and home.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quanetro.BLL;
using DomusLib.Entita;
using DomusLibData.BLL;
using Quanetro.DB;
using Quanetro.Estimotes;
using Naxam.Controls.Forms;

namespace Quanetro
{
    public partial class App : Application
    {

        /// <summary>
        /// Shared tab container; the refresh methods clear and refill its Children in the fixed
        /// order Home, opere/list, Territorio, Info, and the tab indexes used elsewhere depend on
        /// that order.
        /// </summary>
        public static BottomTabbedPage tabs;
        /// <summary>
        /// Must be assigned before AvviaAppAsync runs, otherwise no beacon events are subscribed.
        /// </summary>
        public static IBeaconService beaconService = null;


        /// <summary>
        /// Used as a set of distinct beacons seen: the key and value are both Minor followed by
        /// Major as text (Minor 12, Major 3 gives "123"), and its Count gates opening the vote
        /// page.
        /// </summary>
        public static Dictionary<string, string> Dic_BeaconVisti = new Dictionary<string, string>();

        public static ContentPage home;
        /// <summary>
        /// -1 means no opera has been opened by a beacon yet; ApriOpera compares it with
        /// Opera.IDOPERA to skip repeated rangings of the same beacon.
        /// </summary>
        public static int last_operaAperta = -1;
        public App()
        {
            InitializeComponent();
            AvviaThreadCheckUpdate();

            MainPage = new Intro();
        }

        private void AvviaThreadCheckUpdate()
        {
            //Primo Avvio, mi preparo il database
            string val = GesDomus.GetPreferences("lastupdate_check2");
            // A missing or empty stored value is sent as "0".
            if (val == null || val == "" || val.Length == 0)
                val = "0";

            WebService.GetUpdate(val);
        }

        public void AvviaApplicazione(bool forzaTutorial)
        {
            // The tutorial is shown whenever the stored "Tutorial" flag is not "OK" or when
            // forzaTutorial is true.
            if (GesDomus.GetPreferences("Tutorial") == "OK" && forzaTutorial == false)
            {
                string val = GesDomus.GetPreferences("lastupdate_check2");

                // Standby takes priority and gives maintenance type 0; with no update timestamp
                // stored yet, type 1 is used instead.
                if (GesDomus.IsStandBy)
                    AppInManutenzione(0);
                else if (val == null || val == "")
                    AppInManutenzione(1);
                else
                    AvviaAppAsync();
            }
            else
            {
                MainPage = new Tutorial();
            }
        }


        public void AvviaAppAsync()
        {
            // Any exception during setup is swallowed and MainPage keeps whatever page it had.
            try
            {
                InizializzaBeacon();

                tabs = new BottomTabbedPage();
                tabs.BackgroundColor = Color.FromRgb(48, 40, 38);

                home = new Home();
                home.Icon = "home.png";
                home.Title = "Home";

                ContentPage opere = new ListaOpere();
                opere.Icon = "opere.png";
                opere.Title = Lingua.Mosaici;

                ContentPage territorio = new Territorio();
                territorio.Icon = "territorio.png";
                territorio.Title = Lingua.Territorio;

                ContentPage info = new Info();
                info.Icon = "info.png";
                info.Title = Lingua.Info;


                tabs.Children.Add(home);
                tabs.Children.Add(opere);
                tabs.Children.Add(territorio);
                tabs.Children.Add(info);


                MainPage = tabs;
            }
            catch (Exception)
            {

            }
        }

        public void AppInManutenzione(int tipo)
        {
            Manutenzione m = new Manutenzione(tipo);
            MainPage = m;
        }

        /// <summary>
        /// A list request always rebuilds the tabs; a single opera opened from a beacon rebuilds
        /// them only if its IDOPERA differs from the last beacon-opened one, and a manual open does
        /// not change last_operaAperta.
        /// </summary>
        public void ApriOpera(bool isSingolaOpera, bool isBeacon)
        {
            //Escape di beacon con lo stesso operaaperta
            if (isSingolaOpera == false)
            {

                RefreshMenuBottomOpere(isSingolaOpera);
            }
            else
            {
                if (isBeacon == true)
                {
                    if (last_operaAperta == Opera.IDOPERA)
                        return;
                    else
                        last_operaAperta = Opera.IDOPERA;
                }

                RefreshMenuBottomOpere(isSingolaOpera);
            }
        }

        private void RefreshMenuBottomOpere(bool isOperaSelezionata)
        {
            // Every tab except the shared home instance is created anew, so page state in those
            // tabs is lost on each rebuild.
            tabs.Children.Clear();

            ContentPage cp = null;

            if (isOperaSelezionata == false)
                cp = new ListaOpere();
            else
                cp = new Opera();


            cp.Icon = "opere.png";
            cp.Title = Lingua.Mosaici;

            ContentPage territorio = new Territorio();
            territorio.Icon = "territorio.png";
            territorio.Title = Lingua.Territorio;


            ContentPage info = new Info();
            info.Icon = "info.png";
            info.Title = Lingua.Info;


            tabs.Children.Add(home);
            tabs.Children.Add(cp);
            tabs.Children.Add(territorio);
            tabs.Children.Add(info);

            // Index 1 is the opere slot, so the user lands on the list or the selected opera.
            tabs.CurrentPage = tabs.Children[1];
        }


        public void ApriSchedaSuInfo(int idscheda, bool isTutteLeSchede)
        {
            RefreshMenuBottomInfo(idscheda, isTutteLeSchede);
        }

        private void RefreshMenuBottomInfo(int idscheda, bool isTutteLeSchede)
        {
            tabs.Children.Clear();

            // Only the all-cards case sets the Home flag before the tabs are rebuilt.
            if (isTutteLeSchede == true)
                Home.isCambioLingua = true;

            ContentPage cp = new ListaOpere();
            cp.Icon = "opere.png";
            cp.Title = Lingua.Mosaici;

            ContentPage territorio = new Territorio();
            territorio.Icon = "territorio.png";
            territorio.Title = Lingua.Territorio;

            ContentPage info = null;

            // idscheda picks the page shown in the Info slot: 0 Info, 1 ComeRaggiungerci, 2
            // SceltaLingua, 3 PrenotaVisita, 4 Vota, 5 Setup.
            if (idscheda == 0)
                info = new Info();
            else if (idscheda == 1)
                info = new ComeRaggiungerci();
            else if (idscheda == 2)
                info = new SceltaLingua();
            else if (idscheda == 3)
                info = new PrenotaVisita();
            else if (idscheda == 4)
                info = new Vota();
            else if (idscheda == 5)
                info = new Setup();

            info.Icon = "info.png";
            info.Title = Lingua.Info;

            tabs.Children.Add(home);
            tabs.Children.Add(cp);
            tabs.Children.Add(territorio);
            tabs.Children.Add(info);

            // Index 3 is the Info slot, so the chosen page becomes visible.
            tabs.CurrentPage = tabs.Children[3];
        }

        private void ApriTerritorio()
        {
            // Relies on Territorio being the third tab in the fixed order.
            tabs.CurrentPage = tabs.Children[2];
        }

        #region "Beacons"
        private void InizializzaBeacon()
        {
            if (beaconService != null)
            {
                beaconService.Telemetry += BeaconService_Telemetry;
                beaconService.Ranging += BeaconService_Ranging;
                beaconService.StatusSignal += BeaconService_StatusSignal;
            }
        }

        private void BeaconService_StatusSignal(object sender, bool e)
        {
        }

        private async void BeaconService_Ranging(object sender, Beacon e)
        {
            string Lingua = Intro.Lingua_s.ToLower();
            StringBuilder info = new StringBuilder();
            if (e != null)
            {

                // Same Minor+Major text key used for the seen set, the special-beacon checks and
                // the last-beacon record.
                string temp_key = e.Minor.ToString() + e.Major.ToString();

                if (Dic_BeaconVisti.ContainsKey(temp_key) == false)
                    Dic_BeaconVisti.Add(temp_key, temp_key);

                // The key_B0 beacon opens the vote page (idscheda 4) only once enough distinct
                // beacons are recorded; for example, with a threshold of 5 and 4 seen, nothing
                // happens. In either case it returns without a card lookup.
                if (temp_key == GesDomus.key_B0)
                {
                    //Verifico se posso cambiare finestra
                    if (Dic_BeaconVisti.Count >= GesDomus.NBeaconVistiPerValutazione)
                        ApriSchedaSuInfo(4, false);

                    return;
                }
                else if (temp_key == GesDomus.key_B8)
                {
                    ApriTerritorio();

                    return;
                }


                // Special beacons return before this line, so only regular beacons are recorded as
                // the last one seen.
                App.beaconService.SetlastBeaconID(e.Minor.ToString() + e.Major.ToString());


                // Card lookup by Minor and Major as strings; when no card matches, the event ends
                // without navigation.
                Scheda scheda = await DomusDB.DB.GetScheda((e.Minor.ToString()) ?? "", e.Major.ToString() ?? "");

                if (scheda != null)
                {
                    List<SchedaContenuto> lista =  await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(scheda.IDSCHEDA);
                    // Picks the content entry matching the lowercased Intro language.
                    SchedaContenuto item = GesDomus.ProcessaSchedaContenuto_Lingua(lista, Lingua);

                    info.AppendLine(item.Titolo);
                    info.AppendLine(item.Sottotitolo);
                    info.AppendLine(item.Testo);

                    // The NonAprireScheda flag suppresses navigation. Otherwise Opera.IDOPERA must
                    // be set before ApriOpera, because ApriOpera compares it against
                    // last_operaAperta.
                    if (GesDomus.NonAprireScheda == false)
                    {
                        Opera.IDOPERA = scheda.IDSCHEDA;
                        ((App)App.Current).ApriOpera(true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one text line per beacon with its ID, temperature, battery percentage and
        /// voltage.
        /// </summary>
        private void BeaconService_Telemetry(object sender, List<Beacon> e)
        {
            var info = new System.Text.StringBuilder();

            {
                foreach (var entity in e)
                {
                    info.AppendLine(" " + entity.ID + " (" + entity.Temperature + "°C " + entity.BatteryPercentage + "% " + entity.BatteryVoltage + ")");
                }
            }
        }
        #endregion

        protected override async void OnStart()
        {
            try
            {
            }
            catch (Exception ex)
            { }

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
