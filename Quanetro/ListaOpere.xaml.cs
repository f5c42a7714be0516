/*
 * Shows a page listing the works read from the local database, with a pulsing signal icon while a
 * beacon is near and a player bar while audio plays. OnAppearing starts two things: a background
 * load that builds one tappable row per work, in the language held in Intro.Lingua_s, and a 100 ms
 * timer that redraws the icon and the bar. OnDisappearing raises terminaTimer, which the timer
 * reads to stop itself. The pulse counter, its direction and the timer flags are static fields, so
 * they keep their values across appearances and instances of the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using DomusLib.BLL;
using DomusLib.Entita;
using Quanetro.DB;
using Quanetro.Entita;
using DomusLibData.BLL;

namespace Quanetro
{
	public partial class ListaOpere : ContentPage
	{
		public static double ScreenHeight = 0;
		public static bool terminaTimer = false;
		public static int nTimer = 0;
		/// <summary>
		/// Pulse step of the signal icon, from 1 to 10 while a beacon is near, so opacity runs from
		/// 0.1 up to 1.0 and back down; reset to 0 when the signal is lost.
		/// </summary>
		public static int n = 1;
		public static bool versoUp = true;

        private Boolean Fatto = false;       // <--- ho usato questo for evitare il doppio caricamento della lista
                                             //      quando si va prima nella pagina TestoOpera e poi si ritorna alla ListaOpera per chiudere il TestoOera!

        public ListaOpere()
		{
			InitializeComponent ();
            InizializzaEventi();

            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list is built off the UI thread, and each row is added on the main thread as
            // soon as it is ready. The timer starts right away and does not wait for the list.
            // A failure while building it is shown as the database error.
            Task.Run(async () =>
            {
                try
                {
                    await CaricaListaOpere();
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() => GesDomus.gestioneDevice.LongAlert(Lingua.ErroreConnessioneDB));
                }
            });
            // Reset before starting the timer so that returning to the page starts a new timer.
            terminaTimer = false;
            int timerAvviato = ++nTimer;
            // A timer started by an earlier appearance stops at its next tick, even if the flag was
            // cleared again before it looked.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () => timerAvviato == nTimer && TimerElapsed());

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The running timer does not stop here; it stops when its next tick reads this flag.
            terminaTimer = true;

        }

        public void InizializzaEventi()
        {
            var tapGestureRecognizerOpera = new TapGestureRecognizer();
            // Tapping the pause button only stops audio that is playing; when nothing plays, the
            // tap does nothing.
            tapGestureRecognizerOpera.Tapped += (s, e) => {

                if (GesDomus.gestioneAudio.isOnPlaying())
                {
                    GesDomus.gestioneAudio.StopAudioFile();
                }
            };
            Barra_bottonePausa.GestureRecognizers.Add(tapGestureRecognizerOpera);

        }

        /// <summary>
        /// Runs on every timer tick, and its return value decides whether Device.StartTimer
        /// schedules the next tick.
        /// </summary>
        private bool TimerElapsed()
        {     

            Device.BeginInvokeOnMainThread(() => {
                if (GesDomus.Beacon_isSegnaleVicino)
                {
                    // Worked example: n = 4 gives 4 * 10 / 100d = 0.4; the d suffix keeps the
                    // division in floating point, where integer division would give 0.
                    var nConvert = n * 10 / 100d;
                    Signal_image.Opacity = nConvert;
                    Signal_image.IsVisible = true;
                    if (versoUp)
                    {
                        n++;
                    }
                    else
                    {
                        n--;
                    }

                    // Direction flips only on the exact values 10 and 1, so n bounces between
                    // them: 1, 2 … 10, 9 … 1, 2 …
                    if (n == 10)
                    {
                        versoUp = false;
                    }

                    if (n == 1)
                    {
                        versoUp = true;
                    }
                }
                else
                {
                    Signal_image.Opacity = 0;
                    // Restarting from 0 makes the next pulse begin fully transparent: 0 is drawn,
                    // n becomes 1, and the n == 1 check keeps the direction upward.
                    n = 0;
                    versoUp = true;
                }


            }); 

            // The bar follows the audio state on every tick, so it shows or hides within about 100
            // ms of playback starting or stopping, and its label shows GesDomus.NomeUltimaOpera.
            if (GesDomus.gestioneAudio.isOnPlaying())
            {
                BarraPlayer.IsVisible = true;
                Barra_nomeOpera.Text = GesDomus.NomeUltimaOpera;
            }
            else
            {
                BarraPlayer.IsVisible = false;
            }


            // The flag is read only after this tick's work is queued, so one last redraw still
            // happens after the page has disappeared.
            if (terminaTimer)
            {
                return false;
            }

            return true;
        }

        private async Task CaricaListaOpere()
        {
            //--------------------------------------------------------------------------
            //                  CARICAMENTO LISTA DELLE OPERE (ElencoOpere)
            //--------------------------------------------------------------------------

            if (!Fatto)
            {
                // Set before the first await, so a second OnAppearing during a slow load does not
                // add the rows a second time.
                Fatto = true;
                var listaSchede = await DomusDB.DB.GetScheda();

                // Schede are handled one at a time, each await finishing before the next, so the
                // rows appear in the order GetScheda returns them.
                foreach (Scheda sc in listaSchede)
                {
                    // Only schede flagged as works get a row; the two named schede "B0" and
                    // "TERRITORIO" are left out even when flagged.
                    if (sc.IsOpera && sc.Nome != "B0" && sc.Nome != "TERRITORIO")
                    {
                        //definisco una lista davanti al suo nome per recuperare
                        List<SchedaContenuto> lscCont = await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(sc.IDSCHEDA);
                        String linguaAttuale = Intro.Lingua_s.ToLower();
                        // If this gives a null content, reading Titolo throws; the loop ends, rows
                        // already added stay, and OnAppearing shows the database error alert.
                        SchedaContenuto scCont = GesDomus.ProcessaSchedaContenuto_Lingua(lscCont, linguaAttuale);

                        // The tap lambda captures sc, and foreach gives each pass its own
                        // variable, so every row opens its own IDSCHEDA.
                        var stGlobale = new StackLayout()
                        {
                            GestureRecognizers = { new TapGestureRecognizer { Command = new Command(() => Scheda_Click(sc.IDSCHEDA)) }}
                        };


                        stGlobale.Spacing = 0;
                        stGlobale.Orientation = StackOrientation.Horizontal;

                        var stImmagine = new StackLayout()
                        {
                            WidthRequest = 120,
                            HeightRequest = 150,
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.Fill,
                            Padding = new Thickness(5, 5, 15, 5)
                        };

                        //metto l'immagine
                        Image ImmgCellaLista = new Image();
                        ImmgCellaLista.Aspect = Aspect.AspectFit;
                        ImmgCellaLista.VerticalOptions = LayoutOptions.FillAndExpand;

                        var stTitolo = new StackLayout()
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        //Titolo
                        Label lblTitolo = new Label();
                        lblTitolo.TextColor = Color.FromHex("#302726");

                        if (scCont.Titolo != null)
                        {
                            lblTitolo.Text = scCont.Titolo.ToUpper();
                        }

                        lblTitolo.FontSize = 20;
                        // iOS looks fonts up by family name, while other platforms take the form
                        // "file#family".
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            lblTitolo.FontFamily = "AnforeStencil-Regular";
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            lblTitolo.FontFamily = "anfore.ttf#anfore";
                        }
                        else
                        {
                            lblTitolo.FontFamily = "anfore.ttf#anfore";
                        }


                        Label lblTitoloCenter = new Label();
                        lblTitoloCenter.TextColor = Color.FromHex("#302726");
                        lblTitoloCenter.FontSize = 14;

                        if (scCont.Sottotitolo != null)
                        {
                            lblTitoloCenter.Text = scCont.Sottotitolo;
                        }

                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            lblTitoloCenter.FontFamily = "GT America Light";
                        }
                        else if (Device.RuntimePlatform == Device.Android)
                        {
                            lblTitoloCenter.FontFamily = "gtlight.ttf#gtlight";
                        }
                        else
                        {
                            lblTitoloCenter.FontFamily = "gtlight.ttf#gtlight";
                        }

                        await setImmagineFromOpera(sc.IDSCHEDA, ImmgCellaLista);

                        stImmagine.Children.Add(ImmgCellaLista);
                        stTitolo.Children.Add(lblTitolo);
                        stTitolo.Children.Add(lblTitoloCenter);
                        stGlobale.Children.Add(stImmagine);
                        stGlobale.Children.Add(stTitolo);

                        // Only adding to the visible page is sent to the main thread; the row
                        // itself is built on the loading thread and is not yet on screen.
                        Device.BeginInvokeOnMainThread(() => {
                            StackLayoutPrincipale.Children.Add(stGlobale);


                            // A 1 px divider follows every row, the last one included.
                            var BoxDividerUltimaRiga = new BoxView();
                            BoxDividerUltimaRiga.HeightRequest = 1;
                            BoxDividerUltimaRiga.Color = Color.FromHex("#e9dbd1");
                            StackLayoutPrincipale.Children.Add(BoxDividerUltimaRiga);


                        });
                    }


                }


            }
        }

        public void Scheda_Click(int IDSCHEDA)
        {
            // The chosen id goes in the static Opera.IDOPERA before the page is opened, because
            // this is the only place the id is handed over.
            Opera.IDOPERA = IDSCHEDA;
            ((App)Application.Current).ApriOpera(true, false);
        }

        public async Task setImmagineFromOpera(int IDOPERA, Image immagine)
        {
            var listaFile = await DomusDB.DB.GetSchedaFileIDSCHEDA(IDOPERA);
            String linguaAttuale = Intro.Lingua_s.ToLower();
            List<SchedaFile> lstFile_traduzioni = GesDomus.ProcessaSchedaFile_Lingua(listaFile, linguaAttuale);

            // Takes the first file in the language-filtered list that is a photo, has a name, and
            // is neither deleted nor hidden; if none matches, the image has no source and the row
            // shows only its text.
            foreach (SchedaFile sf in lstFile_traduzioni)
            {
                if (sf != null && sf.FileName != null && sf.IsFoto && sf.IsDeleted == false && sf.IsHidden == false)
                {
                    Immagine i = new Immagine();
                    // Only the bare file name is kept, without its path, before it is handed to
                    // Immagine.
                    i.ImageFilename = Uty.getNomeFileFromPath(sf.FileName);

                    immagine.Source = i.img;
                    break;
                }
            }
        }



    }
}
