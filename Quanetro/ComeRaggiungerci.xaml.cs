/*
 * Shows a page with one local map image in a carousel, plus a title, subtitle and body text taken
 * from stored content picked for the current language. The constructor sizes the gallery, starts
 * loading the content and then wires the back tap, which hands navigation to the App instance.
 */
namespace Quanetro
{
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using DomusLibData.BLL;
    using Quanetro.Entita;
    using DomusLib.Entita;
    using Quanetro.DB;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComeRaggiungerci : ContentPage
    {
        public static int nelementi;
        public ComeRaggiungerci()
        {
            InitializeComponent();
            if (Quanetro.Intro.ScreenHeight > 0)
            {
                // The gallery gets half the screen height, for example 400 for 800. It keeps its
                // layout default while the height is unknown.
                Gallery.HeightRequest = ((Quanetro.Intro.ScreenHeight * 50) / 100);
            }

            // The method is async void, so the constructor goes on before the database read
            // finishes, and the labels fill in later.
            CaricaContenuto();

            InizializzaEventi();
            
        }
        public void InizializzaEventi()
        {
            Butt_back.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {

                    ((App)Application.Current).ApriSchedaSuInfo(0, false);
                })
            });
        }
        private async void CaricaContenuto()
        {

            Gallery gal = new Gallery();

            Immagine im = new Immagine();
            im.ImageRisorsa = "mappa.png";

            gal.Immagini.Add(im);

            CarouselZoos.ItemsSource = gal.Immagini;


            List<SchedaContenuto> lsk = await DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(Museo.IDSCHEDA_INFO_COMERAGG);
            // The language code is lowercased before it picks one record from the list.
            string lingua_crr = Intro.Lingua_s.ToLower();
            SchedaContenuto sk = GesDomus.ProcessaSchedaContenuto_Lingua(lsk, lingua_crr);

            // ToUpperInvariant makes the uppercase title the same on every device locale.
            Titolo.Text = sk.Titolo.ToUpperInvariant();
            SottoTitolo.Text = sk.Sottotitolo;
            Contenuto.Text = sk.Testo;

                
        }


    }
}
