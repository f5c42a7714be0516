/*
 * A Xamarin.Forms page that thanks the visitor and lets them rate the visit with five star images,
 * or close the app. The constructor builds the XAML controls, then sets images, translated texts
 * and the starting visibility, then attaches tap handlers. A stored "Votato" preference decides
 * whether the stars or the close label show first. Tapping a star sends its rating through
 * WebService.Vota and then swaps the stars for the close label via HoVotato.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DomusLibData.BLL;
using Quanetro.BLL;
using Quanetro.Entita;

namespace Quanetro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Vota : ContentPage
	{
		/// <summary>
		/// InitializeComponent must run first, because the named XAML controls used by the two
		/// setup methods are only created there.
		/// </summary>
		public Vota ()
		{
			InitializeComponent ();

            InizializzaImmagini();
            InizializzaEventi();
        }

        public void InizializzaImmagini()
        {
            Immagine img = new Immagine();
            img.ImageRisorsa = "tutorial0.png";
            ImgHeader.Source = img.img;

            // One Immagine is built once and its source is shared by all five stars.
            Immagine stell = new Immagine();
            stell.ImageRisorsa = "stella.png";
            Stella1.Source = stell.img;
            Stella2.Source = stell.img;
            Stella3.Source = stell.img;
            Stella4.Source = stell.img;
            Stella5.Source = stell.img;

            //traduzioni lingua
            Grazie_lab.Text = Lingua.Grazie;
            Grazie2_lab.Text = Lingua.PerAverVisitatoIlMuseo;
            Valuta_lab.Text = Lingua.valutalavisita;
            Chiudi_lab.Text = Lingua.ChiudiApp;

            // Only the exact value "SI" hides the rating controls; any other value, including an
            // absent preference, shows the stars and hides the close label.
            if (GesDomus.GetPreferences("Votato") == "SI")
            {
                Stelle.IsVisible = false;
                Valuta_lab.IsVisible = false;
                Chiudi_lab.IsVisible = true;
            }
            else
            {
                Stelle.IsVisible = true;
                Valuta_lab.IsVisible = true;
                Chiudi_lab.IsVisible = false;
            }
        }

        public void InizializzaEventi()
        {
            // Each star sends its own position as a string, for example Stella3 sends "3", and
            // then calls HoVotato.
            TapGestureRecognizer tap0 = new TapGestureRecognizer();
            tap0.Tapped += (s, e) =>
            {
                WebService.Vota("1");
                HoVotato();
            };

            Stella1.GestureRecognizers.Add(tap0);

            TapGestureRecognizer tap1 = new TapGestureRecognizer();
            tap1.Tapped += (s, e) =>
            {
                WebService.Vota("2");
                HoVotato();
            };
            Stella2.GestureRecognizers.Add(tap1);

            TapGestureRecognizer tap2 = new TapGestureRecognizer();
            tap2.Tapped += (s, e) =>
            {
                WebService.Vota("3");
                HoVotato();
            };
            Stella3.GestureRecognizers.Add(tap2);

            TapGestureRecognizer tap3 = new TapGestureRecognizer();
            tap3.Tapped += (s, e) =>
            {
                WebService.Vota("4");
                HoVotato();
            };
            Stella4.GestureRecognizers.Add(tap3);

            TapGestureRecognizer tap4 = new TapGestureRecognizer();
            tap4.Tapped += (s, e) =>
            {
                WebService.Vota("5");
                HoVotato();
            };
            Stella5.GestureRecognizers.Add(tap4);

            TapGestureRecognizer tapChiudiApp = new TapGestureRecognizer();
            tapChiudiApp.Tapped += (s, e) =>
            {
                //chiudo applicazione
                GesDomus.gestioneDevice.ChiudiApp();
            };

            Chiudi_lab.GestureRecognizers.Add(tapChiudiApp);
        }
		
		/// <summary>
		/// Sets the same visibility as the "SI" branch of InizializzaImmagini.
		/// </summary>
		public void HoVotato()
		{
			Stelle.IsVisible = false;
            Valuta_lab.IsVisible = false;
            Chiudi_lab.IsVisible = true;
		}
    }
}
