/*
 * A Xamarin.Forms page that shows one content record: an image carousel, a localized title,
 * subtitle and text, and an audio guide button. The constructor sizes the gallery and its overlays
 * from the screen height, starts loading content asynchronously and wires the tap gestures. While
 * the page is visible, a 100 ms timer does three things: it pulses a signal icon when GesDomus
 * reports a nearby beacon, keeps the play/stop icon and the mini player bar in step with the
 * shared audio player, and dims the carousel arrows at either end. The pulse and count fields are
 * static, so every instance of the page shares them.
 */
using DomusLib.BLL;
using DomusLib.Entita;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DomusLibData.BLL;
using System.Globalization;
using Quanetro.DB;
using Quanetro.Entita;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Opera : ContentPage
    {
        public ObservableCollection<Immagine> ImmaginiProva;
        /// <summary>
        /// Record whose files and content CaricaContenuto loads; being static, every instance of
        /// the page reads the same value.
        /// </summary>
        public static int IDOPERA = 11;
        /// <summary>
        /// OnDisappearing sets this flag; TimerElapsed then returns false, which stops the Device
        /// timer.
        /// </summary>
        public static bool terminaTimer = false;
        /// <summary>
        /// Last player state shown on the button, so TimerElapsed swaps the icon only when the
        /// shared player state changes.
        /// </summary>
        public static bool OperaIsPlayingLocale = false;
        /// <summary>
        /// Pulse step for the signal image: its opacity is n*10/100, so n bouncing between 1 and 10
        /// gives opacities from 0.1 to 1.0.
        /// </summary>
        public static int n = 1;
        public static bool versoUp = true;
        /// <summary>
        /// Number of images placed in the carousel; nelementi - 1 is the last position, used to
        /// stop the right arrow.
        /// </summary>
        public static int nelementi = 0;
        List<string> audiofile;

        public Opera()
        {
            // Created before CaricaContenuto fills it, because the audio button handler reads its
            // first entry.
            audiofile = new List<string>();

            InitializeComponent();
            // The layout is adjusted only for a positive screen height; otherwise the XAML values
            // stay.
            if (Intro.ScreenHeight > 0)
            {
                Gallery.HeightRequest = Intro.ScreenHeight * 50 / 100;

                // Arrow frames are pulled up over the gallery by half its height plus 15. For a
                // 400 gallery that gives a top margin of -215 and a bottom padding of 185.
                double margLeftRight = Gallery.HeightRequest / 2;
                margLeftRight = margLeftRight + 15;
                FL.Margin = new Thickness(0, -margLeftRight, 0, 0);
                FL.Padding = new Thickness(0, 0, 0, margLeftRight - 30);

                FR.Margin = new Thickness(0, -margLeftRight, 0, 0);
                FR.Padding = new Thickness(0, 0, 0, margLeftRight - 30);

                double r = Gallery.HeightRequest;

                // The signal overlay is pulled up by the full gallery height, with padding r - 50
                // below it.
                this.Signal.Margin = new Thickness(0, -r, 0, 0);
                this.Signal.Padding = new Thickness(0, 0, 0, r - 50);

                Immagine im = new Immagine();
                im.ImageRisorsa = "signal4.png";
                Signal_image.Source = im.img;
                // Kept invisible until TimerElapsed sees a beacon signal.
                Signal_image.Opacity = 0;
            }

            // CaricaContenuto is async void, so the constructor returns before the data arrives;
            // the carousel and the audio list stay empty until it finishes.
            CaricaContenuto();
            InizializzaEventi();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared so that the timer started on this appearance keeps running until the next
            // OnDisappearing.
            terminaTimer = false;
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 100), this.TimerElapsed);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            terminaTimer = true;
        }

        /// <summary>
        /// Returning true schedules another tick 100 ms later.
        /// </summary>
        private bool TimerElapsed()
        {
            Device.BeginInvokeOnMainThread(
                () =>
                {
                    //verifico se il dispositivo è entrato o uscito dal raggio
                    if (GesDomus.Beacon_isSegnaleVicino)
                    {
                        // Example: n = 3 gives 0.3. n climbs to 10, flips direction, falls back to
                        // 1, then climbs again.
                        double o = (n * 10d) / 100;
                        this.Signal_image.Opacity = o;
                        this.Signal_image.IsVisible = true;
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
                        this.Signal_image.Opacity = 0;
                        // Reset to 0, so a returning signal starts the fade-in from full
                        // transparency.
                        n = 0;
                        versoUp = true;
                    }
                });

            if (GesDomus.gestioneAudio.isOnPlaying() != OperaIsPlayingLocale)
            {
                if (GesDomus.gestioneAudio.isOnPlaying())
                {
                    this.Butt_AudioGuida.Source = "icona_audio_stop.png";
                    OperaIsPlayingLocale = true;
                }
                else
                {
                    this.Butt_AudioGuida.Source = "icona_audio_play.png";
                    OperaIsPlayingLocale = false;
                }
            }
            // The mini player bar appears only while audio from a different opera is playing,
            // which is detected by the title not matching NomeUltimaOpera.
            if (GesDomus.gestioneAudio.isOnPlaying() && (this.Titolo.Text != GesDomus.NomeUltimaOpera))
            {
                this.BarraPlayer.IsVisible = true;
                this.Barra_nomeOpera.Text = GesDomus.NomeUltimaOpera;
            }
            else
            {
                this.BarraPlayer.IsVisible = false;
            }
            // Arrows are dimmed to 0.1 at the first and last carousel positions.
            if (CarouselZoos.Position == (nelementi - 1))
                FR.Opacity = 0.1;
            else
                FR.Opacity = 1;

            if (CarouselZoos.Position == 0)
                FL.Opacity = 0.1;
            else
                FL.Opacity = 1;

            if (terminaTimer == true)
                return false;
            return true;
        }

        private void Home_SizeChanged(object sender, EventArgs e)
        {
        }

        private void InizializzaEventi()
        {
            var tapLeft = new TapGestureRecognizer();
            tapLeft.Tapped += (s, e) =>
            {
                // The left tap is ignored at the first image.
                if (CarouselZoos.Position == 0)
                    return;
                CarouselZoos.Position = CarouselZoos.Position - 1;
            };
            this.FL.GestureRecognizers.Add(tapLeft);


            var tapRight = new TapGestureRecognizer();
            tapRight.Tapped += (s, e) =>
            {
                // The right tap is ignored at the last image.
                if (CarouselZoos.Position == (nelementi - 1))
                    return;
                CarouselZoos.Position = CarouselZoos.Position + 1;
            };
            this.FR.GestureRecognizers.Add(tapRight);


            this.Butt_AudioGuida.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    try
                    {
                        // Stops playback only if the playing audio belongs to this page's title.
                        // Otherwise it plays this page's first audio file and records the title as
                        // the last played opera.
                        if (GesDomus.gestioneAudio.isOnPlaying() && GesDomus.NomeUltimaOpera == this.Titolo.Text)
                        {
                            this.Butt_AudioGuida.Source = "icona_audio_play.png";
                            GesDomus.gestioneAudio.StopAudioFile();
                            OperaIsPlayingLocale = false;
                        }
                        else
                        {
                            // An empty audio list throws here, and the catch then hides the
                            // button.
                            string filename = audiofile[0];
                            GesDomus.gestioneAudio.PlayAudioFile(filename);
                            GesDomus.NomeUltimaOpera = this.Titolo.Text;
                            this.Butt_AudioGuida.Source = "icona_audio_stop.png";
                            OperaIsPlayingLocale = true;
                        }
                    }
                    catch (Exception e)
                    {
                        this.Butt_AudioGuida.IsVisible = false;
                    }
                })
            });

            this.Butt_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    App myApp = ((App)App.Current);
                    myApp.ApriOpera(false, false);
                })
            });

            var tapP = new TapGestureRecognizer();
            tapP.Tapped += (s, e) =>
            {
                // The bar's pause button stops whatever is playing, whichever opera it belongs to.
                if (GesDomus.gestioneAudio.isOnPlaying())
                    GesDomus.gestioneAudio.StopAudioFile();
            };
            this.Barra_bottonePausa.GestureRecognizers.Add(tapP);
        }

        private async void CaricaContenuto()
        {
            nelementi = 0;
            Gallery gallery = new Gallery();
            // Files are fetched for IDOPERA and then filtered by the lowercased language code from
            // Intro.Lingua_s.
            List<SchedaFile> schedafiles = await DomusDB.DB.GetSchedaFileIDSCHEDA(IDOPERA);
            string CodiceLingua = Intro.Lingua_s.ToLower();
            List<SchedaFile> schedafilesLingua = GesDomus.ProcessaSchedaFile_Lingua(schedafiles, CodiceLingua);
            nelementi = 0;
            foreach (SchedaFile sc in schedafilesLingua)
            {
                // Only non-deleted, non-hidden records with a file name are used, and only the
                // file name part of the path is kept. A record flagged as both photo and audio
                // goes to the gallery only.
                if ((sc != null) && (sc.FileName != null) && (sc.IsFoto == true) && (sc.IsDeleted == false) && (sc.IsHidden == false))
                {
                    Immagine im = new Immagine();
                    im.ImageFilename = Uty.getNomeFileFromPath(sc.FileName);
                    gallery.Immagini.Add(im);
                    nelementi++;
                }
                else if ((sc != null) && (sc.FileName != null) && (sc.IsAudio == true) && (sc.IsDeleted == false) && (sc.IsHidden == false))
                {
                    //sono file audio
                    audiofile.Add(Uty.getNomeFileFromPath(sc.FileName));
                }
            }
            CarouselZoos.ItemsSource = gallery.Immagini;

            // Content is processed with the same language code as the files.
            List<SchedaContenuto> schedaContOrigine = await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(IDOPERA);
            SchedaContenuto schedaContenuto = GesDomus.ProcessaSchedaContenuto_Lingua(schedaContOrigine, CodiceLingua);

            // The uppercased title is the text later compared with, and stored into,
            // GesDomus.NomeUltimaOpera.
            if (schedaContenuto.Titolo != null)
                this.Titolo.Text = schedaContenuto.Titolo.ToUpper();
            if (schedaContenuto.Sottotitolo != null)
                this.SottoTitolo.Text = schedaContenuto.Sottotitolo;
            if (schedaContenuto.Testo != null)
                this.Contenuto.Text = schedaContenuto.Testo;
            // Sets the initial icon when this page's opera was the last one played; the timer
            // keeps it in step afterwards.
            if (this.Titolo.Text == GesDomus.NomeUltimaOpera)
            {
                if (GesDomus.gestioneAudio.isOnPlaying())
                {
                    this.Butt_AudioGuida.Source = "icona_audio_stop.png";
                    OperaIsPlayingLocale = true;
                }
                else
                {
                    this.Butt_AudioGuida.Source = "icona_audio_play.png";
                    OperaIsPlayingLocale = false;
                }
            }
            // The audio button is shown only when at least one audio file was found.
            if (audiofile.Count == 0)
            {
                this.Butt_AudioGuida.IsVisible = false;
            }
            else
            {
                this.Butt_AudioGuida.IsVisible = true;
            }
        }

    }
}
