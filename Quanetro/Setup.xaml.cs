/*
 * Settings page for the three beacon proximity parameters held on GesDomus, plus a live list of
 * detected beacons. The constructor fills the entry fields from the current values and wires the
 * back and save taps. While the page is visible, a 100 ms timer refreshes the list, looking up
 * each beacon's record and Italian title in the database. The terminaTimer flag, set on appearing
 * and disappearing, is what stops that timer.
 */
using DomusLib.Entita;
using DomusLibData.BLL;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Setup : ContentPage
	{
        /// <summary>
        /// Static, so it is shared by every Setup instance and their timers.
        /// </summary>
        public static bool terminaTimer;

        public Setup ()
		{ 
            InitializeComponent();
            CaricaValoriPredefiniti();
            InizializzaEventi();
        }

        public void CaricaValoriPredefiniti()
        {
            Beacon_nCheckProssimita.Text = ( GesDomus.Beacon_nCheckProssimita.ToString() ?? "" );
            Beacon_metriDaScartare.Text = (GesDomus.Beacon_metriDaScartare.ToString() ?? "");
            Beacon_metriProssimita.Text = (GesDomus.Beacon_metriProssimita.ToString() ?? "");
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            terminaTimer = false;
            // Set only while this page is visible and reset in OnDisappearing.
            GesDomus.NonAprireScheda = true;

            // The callback repeats every 100 ms for as long as it returns true.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), TimerElapsed);

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            terminaTimer = true;
            GesDomus.NonAprireScheda = false;
        }


        private bool TimerElapsed()
        {

            // Queued on the main thread because the refresh writes Debug.Text; it is queued before
            // the flag check, so the final tick still refreshes once.
            Device.BeginInvokeOnMainThread(() => {
                AggiornaListaRilevati();
            });
            if (terminaTimer)
                return false;

            return true;
        }

        public void InizializzaEventi()
        {
            var Setup_GestureRecognizer = new TapGestureRecognizer();
            // Same navigation call that the save handler makes after storing values.
            Setup_GestureRecognizer.Tapped += (s, e) => {
                // Handle the tap 
                ((App)Application.Current).ApriSchedaSuInfo(0, false);
            };
            Butt_back.GestureRecognizers.Add(Setup_GestureRecognizer);


            var SalvaValori_GestureRecognizer = new TapGestureRecognizer();
            // Unless every field holds a number, nothing is saved and the page stays.
            SalvaValori_GestureRecognizer.Tapped += (s, e) => {
                // Handle the tap 
                if (!int.TryParse(Beacon_nCheckProssimita.Text, out int nCheckProssimita) || !double.TryParse(Beacon_metriDaScartare.Text, out double metriDaScartare) || !double.TryParse(Beacon_metriProssimita.Text, out double metriProssimita))
                    return;
                // Reached only after all three fields have parsed.
                GesDomus.Beacon_nCheckProssimita=nCheckProssimita;
                GesDomus.Beacon_metriDaScartare=metriDaScartare;
                GesDomus.Beacon_metriProssimita=metriProssimita;

                ((App)Application.Current).ApriSchedaSuInfo(0, false);
            };

            butt_Salva.GestureRecognizers.Add(SalvaValori_GestureRecognizer);

        }

        /// <summary>
        /// async void, so each timer tick starts a refresh without waiting for the previous one.
        /// </summary>
        public async void AggiornaListaRilevati()
        {
            var b = "";


            var nBeacon = 0;
            foreach (var beacon in App.beaconService.getDicListaRilevati())
            {
                var t = "";
                
                // Looks the beacon up by its Minor, then Major, each turned into a string.
                Scheda s = await DB.DomusDB.DB.GetScheda(beacon.Value.Minor + "", beacon.Value.Major + "");

                if(s!=null)
                {
                    List<SchedaContenuto> lsc = await DB.DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(s.IDSCHEDA);
                    SchedaContenuto sc = DomusLibData.BLL.GesDomus.ProcessaSchedaContenuto_Lingua(lsc,"it");
                    // Missing content or an empty title leaves the line untitled; only a missing
                    // Scheda shows ERROR.
                    if (sc != null && sc.Titolo!="")
                    {
                        t = sc.Titolo;
                    }
                }
                else
                {
                    t = "ERROR";
                }

                // With title "Sala" and distance 3.456, this appends "Sala  -  3.5 m" on a new
                // line, using the current culture's decimal separator.
                b = b + "\n" + t + "  -  " + string.Format("{0:0.0} m", beacon.Value.Distanza);
                nBeacon++;
            }

            Debug.Text = "N° beacon rilevati=" + nBeacon + "\n\r" + b;
        }

    }
}
