/*
 * A Xamarin.Forms page that shows a carousel of images and a title, subtitle and text read from
 * the database for the territory record, filtered by the current language. The constructor sizes
 * the overlays, wires the taps and starts loading content without waiting for it. Each appearance
 * starts a 100 ms timer whose ticks pulse a signal icon while a beacon is near, show or hide the
 * audio bar, and dim the arrows at the carousel ends. The timer state and the image count are
 * static, so all instances of the page share them.
 */
using Quanetro.Entita;
using DomusLib;
using DomusLib.BLL;
using DomusLib.Entita;
using DomusLibData.BLL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Territorio : ContentPage
    {
        public ObservableCollection<Immagine> ImmaginiProva;

        /// <summary>
        /// Set when the page disappears and read at the end of each tick to stop the timer.
        /// </summary>
        public static bool terminaTimer = false;
        /// <summary>
        /// Counts appearances, and each timer keeps its own number so that only the newest one
        /// keeps running.
        /// </summary>
        public static int nTimer = 0;
        /// <summary>
        /// Pulse step: opacity is n tenths, and n bounces between 1 and 10 while the beacon is
        /// near.
        /// </summary>
        public static int n = 1;
        public static bool versoUp = true;

        /// <summary>
        /// Count of shown images, used as the right bound for the arrows; set only once loading
        /// finishes.
        /// </summary>
        public static int nelementi = 0;

        public Territorio()
        {
            InitializeComponent();

            // Layout is adjusted only when a screen height is known; otherwise the XAML values
            // stay.
            if (Intro.ScreenHeight > 0)
            {
                Gallery.HeightRequest = (Intro.ScreenHeight * 50 / 100);

                // Raises the arrows into the gallery: with a height request of 400, m is 215, so
                // the top margin is -215 and the bottom padding is 185.
                double m = Gallery.HeightRequest / 2;
                m = m + 15;
                FL.Margin = new Thickness(0, -m, 0, 0);
                FL.Padding = new Thickness(0, 0, 0, m - 30);
                FR.Margin = new Thickness(0, -m, 0, 0);
                FR.Padding = new Thickness(0, 0, 0, m - 30);

                // The signal overlay covers the whole gallery height, e.g. a margin of -400 and a
                // padding of 350.
                double mx = Gallery.HeightRequest;
                Signal.Margin = new Thickness(0, -mx, 0, 0);
                Signal.Padding = new Thickness(0, 0, 0, mx - 50);
                Immagine immsignal = new Immagine();
                immsignal.ImageRisorsa = "signal4.png";
                Signal_image.Source = immsignal.img;
                Signal_image.Opacity = 0;
            }

            InizializzaEventi();
            CaricaContenuto();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            terminaTimer = false;
            int timerAvviato = ++nTimer;
            // A timer started by an earlier appearance stops at its next tick, even if the flag was
            // cleared again before it looked.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () => timerAvviato == nTimer && TimerElapsed());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            terminaTimer = true;
        }

        /// <summary>
        /// Returning true keeps the timer running and false stops it.
        /// </summary>
        private bool TimerElapsed()
        {

            Device.BeginInvokeOnMainThread(() => 
            {

                if (GesDomus.Beacon_isSegnaleVicino )
                {
                    // Trace: n=9 shows 0.9 and moves to 10, which flips the direction; 10 shows
                    // 1.0, then n falls back to 1 and starts rising again.
                    double m = (n * 10d / 100d);
                    Signal_image.Opacity = m;
                    Signal_image.IsVisible = true;

                    if (versoUp)
                    {
                        n++;
                    }
                    else
                    {
                        n--;
                    }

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
                    // Starting from 0 makes the next pulse begin fully transparent.
                    n = 0;
                    versoUp = true;
                }
            });

            if (GesDomus.gestioneAudio.isOnPlaying())
            {
                BarraPlayer.IsVisible = true;
                Barra_nomeOpera.Text = GesDomus.NomeUltimaOpera;
              
            } else {
                BarraPlayer.IsVisible = false;
            }


            // An arrow dims to 0.1 at its end of the carousel and returns to full opacity
            // elsewhere.
            if (CarouselZoos.Position == (nelementi-1))
            {
                FR.Opacity = 0.1;
            }
            else
            {
                FR.Opacity = 1;
            }

            if (CarouselZoos.Position == 0)
            {
                FL.Opacity = 0.1;
            }
            else
            {
                FL.Opacity = 1;
            }

            // Checked after the updates, so the tick that sees the flag still refreshes the page
            // once.
            if (terminaTimer)
            {
                return false;
            }
            
            return true;
        }


        public void InizializzaEventi()
        {
            var tapGestureRecognizerL = new TapGestureRecognizer();
            tapGestureRecognizerL.Tapped += (s, e) => {
                // Taps keep Position within 0 to nelementi-1.
                if (CarouselZoos.Position != 0)
                {
                    CarouselZoos.Position = CarouselZoos.Position - 1;
                }
            };
            FL.GestureRecognizers.Add(tapGestureRecognizerL);

            var tapGestureRecognizerR = new TapGestureRecognizer();
            tapGestureRecognizerR.Tapped += (s, e) => {
                if (CarouselZoos.Position != (nelementi-1))
                {
                    CarouselZoos.Position = CarouselZoos.Position + 1;
                }
            };
            FR.GestureRecognizers.Add(tapGestureRecognizerR);


            var tapGestureRecognizerPausa = new TapGestureRecognizer();
            tapGestureRecognizerPausa.Tapped += (s, e) => {
                // Stops audio only when something is playing.
                if (GesDomus.gestioneAudio.isOnPlaying())
                {
                    GesDomus.gestioneAudio.StopAudioFile();
                }
            };
            Barra_bottonePausa.GestureRecognizers.Add(tapGestureRecognizerPausa);
        }

        private void Home_SizeChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Async void, so the constructor returns before the data arrives.
        /// </summary>
        private async void CaricaContenuto()
        {

            Gallery o = new Gallery();

            List<SchedaFile> SchedeFile = await DB.DomusDB.DB.GetSchedaFileIDSCHEDA(Museo.IDSCHEDA_TERR);

            // The language is lowercased before filtering.
            string lingua = Intro.Lingua_s.ToLower();
            var ListaFileFiltrataPerLingua = GesDomus.ProcessaSchedaFile_Lingua(SchedeFile, lingua);

            nelementi = 0;
            foreach (SchedaFile rimg in ListaFileFiltrataPerLingua)
            {
                // Only entries that exist, have a file name, and are neither deleted nor hidden
                // become images, so nelementi matches the carousel's item count.
                if ((rimg != null) && (rimg.FileName != null) && (!rimg.IsDeleted) && (!rimg.IsHidden))
                {
                    var img = new Immagine();
                    // Only the file name part of the stored path is kept.
                    img.ImageFilename = Uty.getNomeFileFromPath(rimg.FileName);
                    o.Immagini.Add(img);

                    nelementi++;
                }
            }

            CarouselZoos.ItemsSource = o.Immagini;


            List<SchedaContenuto> s = await DB.DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_TERR);
            SchedaContenuto sc = GesDomus.ProcessaSchedaContenuto_Lingua(s, lingua);


            // Each field is set only when present, so a missing one leaves the label's existing
            // text.
            if (sc.Titolo != null)
            {
                Titolo.Text = sc.Titolo.ToUpperInvariant();
 
            }

            if (sc.Sottotitolo != null)
            {
                SottoTitolo.Text = sc.Sottotitolo;
            }

            if (sc.Testo != null)
            {
                Contenuto.Text = sc.Testo;
            }
        }
    }
}
