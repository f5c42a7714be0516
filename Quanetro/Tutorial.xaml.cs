/*
 * Shows a five-page tutorial carousel and marks the current page with four indicator dots. The
 * constructor loads the XAML components first, because Carosello and the Punto images must exist
 * before the carousel is filled and subscribed to. Each position change swaps the dot images.
 * Reaching the last page stores a Tutorial preference through GesDomus and then asks the running
 * App to start, on the main thread.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quanetro.Entita;
using DomusLibData.BLL;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tutorial : ContentPage
    {
        public ObservableCollection<TutorialElemento> elementi { get; set; }

        public Tutorial()
        {
            InitializeComponent();
            CaricaContenuto();
        }

        private void CaricaContenuto()
        {
            // Holds a welcome item built from an embedded resource; the carousel below gets its
            // items from the gallery instead.
            this.elementi = new ObservableCollection<TutorialElemento>() {
            };

            TutorialElemento elemento = new TutorialElemento()
            {
                Immagine = ImageSource.FromResource("tutorial0.png"),
                Name = Lingua.Benvenuti
            };
            this.elementi.Add(elemento);


            // Pages appear in the order they are added, so position 0 is the welcome image and
            // position 4 the closing page with only a caption.
            Gallery gallery = new Gallery();
            Immagine image = new Immagine()
            {
                ImageRisorsa = "tutorial0.png",
                Name = Lingua.Benvenuti
            };
            Immagine image1 = new Immagine()
            {
                ImageRisorsa = "tutorial2.png",
                Name = Lingua.Tutorial1,
            };
            Immagine image2 = new Immagine()
            {
                ImageRisorsa = "tutorial1.png",
                Name = Lingua.Tutorial2,
            };
            Immagine image3 = new Immagine()
            {
                ImageRisorsa = "tutorial3.png", 
                Name = Lingua.Tutorial3,
            }; 
            Immagine image4 = new Immagine()
            {
                 
                Name = Lingua.BuonaVisita,
            };
            gallery.Immagini.Add(image);
            gallery.Immagini.Add(image1);
            gallery.Immagini.Add(image2);
            gallery.Immagini.Add(image3);
            gallery.Immagini.Add(image4);


            Carosello.ItemsSource = gallery.Immagini;
            // The handler is attached after ItemsSource is set.
            Carosello.PositionChanged += Carosello_ItemSelected;
        }

        void Carosello_ItemSelected(object sender, PositionChangedEventArgs e)
        {
            var i = ((CarouselView)sender).Position;
            // Each branch lights the current dot and turns off only its neighbours; e.g. moving
            // from page 1 to page 2 lights Punto2 and turns off Punto1 and Punto3.
            if (i == 0)
            {
                Punto0.Source = "tutorial_on.png";
                Punto1.Source = "tutorial_off.png";
            }
            if(i==1)
            {
                Punto1.Source = "tutorial_on.png";
                Punto0.Source = "tutorial_off.png"; 
                Punto2.Source = "tutorial_off.png";
            }

            if (i == 2)
            {
                Punto2.Source = "tutorial_on.png";
                Punto1.Source = "tutorial_off.png"; 
                Punto3.Source = "tutorial_off.png";
            }
            if (i == 3)
            {
                Punto3.Source = "tutorial_on.png";
                Punto2.Source = "tutorial_off.png";
            }

            // The fifth position has no dot of its own and ends the tutorial instead.
            if (i == 4)
            {
                GesDomus.SavePreferences("Tutorial", "OK");

                // The app start is queued on the main thread instead of running inside the
                // position-change handler.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((App)App.Current).AvviaApplicazione(false);
                });
            }
        }
    }
}
