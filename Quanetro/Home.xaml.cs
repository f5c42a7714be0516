/*
 * Drives the home screen. The constructor sizes the image gallery, lays the left and right arrow
 * overlays and a signal icon over it, wires the tap handlers and loads the localized carousel
 * images and the title and text. Each time the page appears, a 100 ms timer pulses the signal icon
 * while a nearby beacon is reported. The same timer shows or hides the audio player bar, dims an
 * arrow at either end of the carousel, and switches to maintenance when standby is flagged. The
 * static nelementi, counted while loading, is the carousel length that the arrow taps and the
 * dimming both rely on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quanetro.Entita;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using DomusLib.Entita;
using System.Globalization;
using DomusLibData.BLL;


namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        /// <summary>
        /// When set, the next OnAppearing reloads the content in the current language and clears
        /// the flag.
        /// </summary>
        public static bool isCambioLingua = false;
        public static bool isPermessiBeaconOk = false;
        public static bool terminaTimer = false;
        /// <summary>
        /// Generation counter: only the timer started by the latest appearance keeps running.
        /// </summary>
        public static int nTimer = 0;

        /// <summary>
        /// Pulse step, climbing from 1 to 10 and back while versoUp sets the direction; the timer
        /// maps it to opacity.
        /// </summary>
        public static int n = 1;
        public static bool versoUp = true;

        /// <summary>
        /// Count of visible images shown in the carousel, reset and recounted by each content load.
        /// </summary>
        public static int nelementi = 0;

        public ObservableCollection<Immagine> ImmaginiProva; 

        public Home()
        {
            InitializeComponent();

            if (Intro.ScreenHeight > 0)
            {
                // For example, a screen height of 800 gives a gallery height of 400.
                Gallery.HeightRequest = (Intro.ScreenHeight * 50) / 100;        //Galleria altezza impostata al 50% della screensize on vertical display

                // With a 400 gallery, middle becomes 215: the arrows are pulled up 215 over the
                // gallery with 185 of bottom padding, so they sit near its vertical centre.
                double middle = Gallery.HeightRequest / 2;
                middle += 15;
                FL.Margin = new Xamarin.Forms.Thickness(0, -middle, 0, 0);
                FL.Padding = new Xamarin.Forms.Thickness(0, 0, 0, middle - 30);

                FR.Margin = new Xamarin.Forms.Thickness(0, -middle, 0, 0);
                FR.Padding = new Xamarin.Forms.Thickness(0, 0, 0, middle - 30);

                double s = Gallery.HeightRequest;
                // The signal overlay is pulled up by the full gallery height, 400 in the example,
                // with 350 of bottom padding, placing it near the gallery's top.
                Signal.Margin = new Xamarin.Forms.Thickness(0, -s, 0, 0);
                Signal.Padding = new Xamarin.Forms.Thickness(0, 0, 0, s - 50);

                Immagine segnale = new Immagine();
                segnale.ImageRisorsa = "signal4.png";

                Signal_image.Source = segnale.img;
                Signal_image.Opacity = 0.1;
            }

            this.InizializzaEventi();

            this.CaricaContenuto();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (isCambioLingua)
            {
                this.CaricaContenuto();
                isCambioLingua = false;
            }

            terminaTimer = false;

            int timerAvviato = ++nTimer;
            // A timer started by an earlier appearance stops at its next tick, even if the flag was
            // cleared again before it looked.
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), () => timerAvviato == nTimer && TimerElapsed());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The running timer returns false at its next tick and stops.
            terminaTimer = true;
        }

        private bool TimerElapsed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (DomusLibData.BLL.GesDomus.Beacon_isSegnaleVicino)
                {
                    // Dividing by 100d keeps the result fractional, so n = 3 gives 0.3 and n = 10
                    // gives full opacity.
                    double o = (n * 10) / 100d;
                    Signal_image.Opacity = o;

                    if (versoUp)
                        n++;
                    else
                        n--;

                    if (n == 10)
                        versoUp = false;
                    if (n == 1)
                        versoUp = true;
                }
                else
                {
                    // Resetting n to 0 makes the next pulse start from invisible and climb again.
                    Signal_image.Opacity = 0;
                    n = 0;
                    versoUp = true;
                }

                if (GesDomus.IsStandBy)
                {
                    ((App)App.Current).AppInManutenzione(0);
                }
        });



            if (GesDomus.gestioneAudio.isOnPlaying())
            {
                this.BarraPlayer.IsVisible = true;
                this.Barra_nomeOpera.Text = GesDomus.NomeUltimaOpera;
            }
            else
            {
                this.BarraPlayer.IsVisible = false;
            }

            // With a single image, Position 0 is both the first and the last item, so both arrows
            // are dimmed.
            if (CarouselZoos.Position == (nelementi - 1))
                FR.Opacity = 0.1;
            else
                FR.Opacity = 1;

            if (CarouselZoos.Position == 0)
                FL.Opacity = 0.1;
            else
                FL.Opacity = 1;



            // Returning false ends Device.StartTimer's repetition.
            if (terminaTimer)
                return false;
            else
                return true;
        }

        public void InizializzaEventi()
        {
            //LEFT
            var tgrl = new TapGestureRecognizer();
            tgrl.Tapped += (s, e) =>
            {
                if (this.CarouselZoos.Position > 0)
                    this.CarouselZoos.Position--;
                
            };
            this.FL.GestureRecognizers.Add(tgrl);

            //RIGHT
            var tgrr = new TapGestureRecognizer();
            tgrr.Tapped += (s, e) =>
            {
                // Uses the count from the last content load, so taps before loading finishes don't
                // move past the end.
                if (this.CarouselZoos.Position < (nelementi - 1))
                    this.CarouselZoos.Position++;

            };
            this.FR.GestureRecognizers.Add(tgrr);

            //Bottone Pausa
            var tgrp = new TapGestureRecognizer();
            tgrp.Tapped += (s, e) =>
            {
                 
                if (GesDomus.gestioneAudio.isOnPlaying())
                    GesDomus.gestioneAudio.StopAudioFile();
            };
            this.Barra_bottonePausa.GestureRecognizers.Add(tgrp);

        }

        private void Home_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs as async void from the constructor and on a language change, so failures can't be
        /// awaited by callers. It replaces the carousel source and nelementi in full.
        /// </summary>
        private async void CaricaContenuto()
        {
            Gallery e = new Gallery();

            List<SchedaFile> response = await Quanetro.DB.DomusDB.DB.GetSchedaFileIDSCHEDA(Museo.IDSCHEDA_HOME);

            string l2L = Intro.Lingua_s.ToLower();

            List<SchedaFile> schedefileResponse = GesDomus.ProcessaSchedaFile_Lingua(response, l2L);

            nelementi = 0;
            foreach (SchedaFile item in schedefileResponse)
            {
                // Missing, deleted or hidden entries are skipped and not counted, keeping
                // nelementi equal to the number of images in the carousel.
                if (item != null && item.FileName != null && !item.IsDeleted && !item.IsHidden)
                {
                    Immagine img = new Immagine();
                    img.ImageFilename = DomusLib.BLL.Uty.getNomeFileFromPath(item.FileName);

                    e.Immagini.Add(img);
                    nelementi++;
                }
            }

            CarouselZoos.ItemsSource = e.Immagini;


            //Carica Descrizione
            List<SchedaContenuto> response2 = await Quanetro.DB.DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_HOME);

            SchedaContenuto schedaContResponse = GesDomus.ProcessaSchedaContenuto_Lingua(response2, l2L);

            // Missing localized fields leave the previous title or text unchanged.
            if (schedaContResponse.Titolo != null)
                this.Titolo.Text = schedaContResponse.Titolo.ToUpperInvariant();

            if (schedaContResponse.Testo != null)
                this.Contenuto.Text = schedaContResponse.Testo;
        }
    }
}
