/*
 * A language-selection page where taps on three views either go straight back to the info tab or
 * switch the app to Italian or English. A language tap applies the culture, saves it under the
 * "Lingua" preference, records a short code on Intro, then returns to the info tab.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DomusLibData.BLL;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaLingua: ContentPage
    {
        #region Costruttore
        public SceltaLingua()
        {
            // This must run before InizializzaEventi, because the named views the handlers attach
            // to are assigned here.
            InitializeComponent();
            InizializzaEventi();
            
        }
        #endregion

        #region Metodi
        public void InizializzaEventi()
        {
            var back = new TapGestureRecognizer();
            // Back only navigates and leaves the current language untouched.
            back.Tapped += (s, e) => {
                ((App)Application.Current).ApriSchedaSuInfo(0, true);
            };
            Butt_back.GestureRecognizers.Add(back);

            var ItGesture = new TapGestureRecognizer();
            ItGesture.Tapped += (s, e) => {
                var ci = new System.Globalization.CultureInfo("it-IT");
                GesDomus.localize.SetLocale(ci);
                Lingua.Culture = ci;
                // The saved preference holds the full "it-IT" name, while Intro receives only
                // "it".
                GesDomus.SavePreferences("Lingua", "it-IT");
                Quanetro.Intro.Lingua_s = "it";
                ((App)Application.Current).ApriSchedaSuInfo(0, true);
            };
            Lingua_IT.GestureRecognizers.Add(ItGesture);

            var EnGesture = new TapGestureRecognizer();
            EnGesture.Tapped += (s, e) => {
                // English uses the neutral culture "en" both for the preference and for Intro.
                var ci = new System.Globalization.CultureInfo("en");
                GesDomus.localize.SetLocale(ci);
                Lingua.Culture = ci;
                GesDomus.SavePreferences("Lingua", "en");
                Quanetro.Intro.Lingua_s = "en";
                ((App)Application.Current).ApriSchedaSuInfo(0, true);
            };
            Lingua_EN.GestureRecognizers.Add(EnGesture);
        }
        #endregion
    }
}
