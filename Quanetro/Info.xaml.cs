/*
 * Builds an information page whose texts come from content records loaded in the current language,
 * and makes its rows tappable so they open other tabs or restart the app flow. While the page is
 * visible, a half-second timer polls audio playback to show or hide a player bar with the name of
 * the last work played. The constructor wires gestures and starts loading content, OnAppearing
 * starts the polling, and OnDisappearing makes the next tick stop it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DomusLib;
using DomusLib.Entita;
using DomusLibData;
using DomusLibData.BLL;
using Quanetro.DB;
using Newtonsoft.Json;
using System.Net.Http;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Info : ContentPage
    {
        /// <summary>
        /// Static, so it is shared by every Info instance; TimerElapsed reads it to decide whether
        /// to keep the timer alive.
        /// </summary>
        public static bool terminaTimer = false;
        public Info ()
		{
			InitializeComponent ();
            InizializzaEventi();
            CaricaContenuto();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared before a new timer starts, otherwise a flag left true by the last
            // OnDisappearing would stop this timer on its first tick.
            terminaTimer = false;
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 500), TimerElapsed);

        }

        protected override  void OnDisappearing()
        {
            base.OnDisappearing();
            terminaTimer = true;
        }

        /// <summary>
        /// Device.StartTimer repeats this callback as long as it returns true. The bar is updated
        /// before the flag is checked, so one last update still runs after the page disappears.
        /// </summary>
        private  bool TimerElapsed()
        {

            if (GesDomus.gestioneAudio.isOnPlaying())
            {

                BarraPlayer.IsVisible = true;
                Barra_nomeOpera.Text = GesDomus.NomeUltimaOpera;
            }
            else
            {
                BarraPlayer.IsVisible = false;
            }

            if (terminaTimer) { return false; } else { return true; }

        }

        public void InizializzaEventi()
        {

            // One recognizer is shared by the icon, title and arrow of a row, so a tap anywhere on
            // the row has the same effect.
            var tapComeRaggiungerci = new TapGestureRecognizer();
            tapComeRaggiungerci.Tapped += (s, e) =>
            {
                ((App)Application.Current).ApriSchedaSuInfo(1, false); // Come raggiungerci
            };

            ComeRaggiungerci_icona.GestureRecognizers.Add(tapComeRaggiungerci);
            ComeRaggiungerci_titolo.GestureRecognizers.Add(tapComeRaggiungerci);
            ComeRaggiungerci_freccia.GestureRecognizers.Add(tapComeRaggiungerci);

            var tapGuidaTutorial = new TapGestureRecognizer();
            tapGuidaTutorial.Tapped += (s, e) =>
            {
                ((App)Application.Current).AvviaApplicazione(true);
            };

            Guida_icona.GestureRecognizers.Add(tapGuidaTutorial);
            Guida_titolo.GestureRecognizers.Add(tapGuidaTutorial);
            Guida_freccia.GestureRecognizers.Add(tapGuidaTutorial);
            
            var tapLingua = new TapGestureRecognizer();
            tapLingua.Tapped += (s, e) =>
            {
                ((App)Application.Current).ApriSchedaSuInfo(2, false); // Scheda Lingua
            };

            Lingua_icona.GestureRecognizers.Add(tapLingua);
            Lingua_titolo.GestureRecognizers.Add(tapLingua);
            Lingua_freccia.GestureRecognizers.Add(tapLingua);

            var tapPrenotaVisita = new TapGestureRecognizer();
            tapPrenotaVisita.Tapped += (s, e) =>
            {
                ((App)Application.Current).ApriSchedaSuInfo(3, false); // Prenota Visita
            };

            PrenotaVisita_icona.GestureRecognizers.Add(tapPrenotaVisita);
            PrenotaVisita_titolo.GestureRecognizers.Add(tapPrenotaVisita);
            PrenotaVisita_freccia.GestureRecognizers.Add(tapPrenotaVisita);



            var tapBarraBottoneStop = new TapGestureRecognizer();
            tapBarraBottoneStop.Tapped += (s, e) =>
            {
                // Stops only during playback. The bar is not hidden here; it disappears on the
                // next timer tick, when isOnPlaying reports false.
                if (GesDomus.gestioneAudio.isOnPlaying())
                {
                    GesDomus.gestioneAudio.StopAudioFile();
                }
            };
            
            Barra_bottonePausa.GestureRecognizers.Add(tapBarraBottoneStop);

        }

        /// <summary>
        /// Async void and started from the constructor, so the page shows before the texts arrive.
        /// Each record is awaited in turn and filled in as it arrives.
        /// </summary>
        private async void CaricaContenuto()
        {

            // Lowercased once and passed to each ProcessaSchedaContenuto_Lingua call to pick that
            // language's title and text.
            string lingua = Intro.Lingua_s.ToLower();

            SchedaContenuto scheda = GesDomus.ProcessaSchedaContenuto_Lingua ( await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_ORARI),lingua);  // orari
            Orario_titolo.Text = scheda.Titolo;
            Orario_desc.Text = scheda.Testo;

            scheda = GesDomus.ProcessaSchedaContenuto_Lingua(await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_CONTATTI), lingua);  // contatti 
            Contatti_titolo.Text = scheda.Titolo;
            Contatti_desc.Text = scheda.Testo;

            scheda = GesDomus.ProcessaSchedaContenuto_Lingua(await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_COMERAGG), lingua);  // come raggiungerci
            ComeRaggiungerci_titolo.Text = scheda.Titolo;

            scheda = GesDomus.ProcessaSchedaContenuto_Lingua(await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_PRENOTA), lingua);  // prenota visita
            PrenotaVisita_titolo.Text = scheda.Titolo;


            // These two titles come from Lingua strings rather than from database records.
            Guida_titolo.Text = Lingua.GuidaApp;
            Lingua_titolo.Text = Lingua.Lingua_txt;

            scheda = GesDomus.ProcessaSchedaContenuto_Lingua(await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_CREDITS), lingua);  // credits
            Credits_titolo.Text = scheda.Titolo;
            string testo = scheda.Testo;
            // Adds two blank-line separators, then the version and build number, after the credits
            // text.
            testo = testo + "\n\r\n\rVersione: " + Intro.Versione + " - build " + Intro.build.ToString();
            Credits_desc.Text = testo;




        }




    }
}
