/*
 * Startup page that picks the UI culture, records device version, build and page height in static
 * fields, and then waits on the update state exposed by WebService. When it appears, a background
 * task polls WebService flags, showing progress text through the main thread. It then either
 * starts the application with AvviaApplicazione(false) or shows an error message and a close
 * label. The static fields are public, so other code can read the language code, version and build
 * chosen here.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Globalization;
using Quanetro.BLL;

namespace Quanetro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]


    public partial class Intro : ContentPage
    {
        /// <summary>
        /// Stays -1 until the first SizeChanged event copies the page height into it.
        /// </summary>
        public static double ScreenHeight = -1;
        /// <summary>
        /// Two-letter language code; keeps "it" on platforms other than iOS and Android, where the
        /// culture block is skipped.
        /// </summary>
        public static string Lingua_s = "it";
        public static string Versione = "";
        public static int build = 0;
        
        public Intro()
        {
            
            InitializeComponent();
            InizializzaEventi();
            SizeChanged += Intro_SizeChanged;

            if ((Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android))
            {
                string Lingua_l = DomusLibData.BLL.GesDomus.GetPreferences("Lingua");

                // A stored preference is used only if it is non-empty and longer than one
                // character; otherwise the phone culture is loaded.
                if (Lingua_l != "" && Lingua_l.Length > 1)
                {
                    var c = new CultureInfo(Lingua_l);

                    DomusLibData.BLL.GesDomus.localize.SetLocale(c);
                    Lingua.Culture = c;
                    // Longer culture names are cut to their first two characters, e.g. "en-US"
                    // becomes "en", so Lingua_s always holds two letters.
                    if (Lingua_l.Length > 2)
                    {
                        Lingua_l = Lingua_l[0] + "" + Lingua_l[1];
                    }
                    Lingua_s = Lingua_l;
                }
                else // carico la lingua del telefono
                {
                    var c = DomusLibData.BLL.GesDomus.localize.GetCurrentCultureInfo();
                    Lingua.Culture = c;
                    DomusLibData.BLL.GesDomus.localize.SetLocale(c);
                    // Uses the ISO two-letter name, so both branches store the same short form.
                    Lingua_s = c.TwoLetterISOLanguageName;
                }

            }
            Versione = DomusLibData.BLL.GesDomus.gestioneDevice.GetVersion();

            build = DomusLibData.BLL.GesDomus.gestioneDevice.GetBuild();
            DomusLibData.BLL.GesDomus.schermo.ForcePortrait();
            CheckIsStandBy();

            DomusLibData.BLL.GesDomus.gestioneDevice.isBluetoothOn();

        }

        private void InizializzaEventi()
        {
            var chiudifoto = new TapGestureRecognizer();
            // The close label it is attached to is shown only when the update reports errors.
            chiudifoto.Tapped += (s, e) =>
            {
                DomusLibData.BLL.GesDomus.gestioneDevice.ChiudiApp();
            };
            TestoChiudi.GestureRecognizers.Add(chiudifoto);
        }

        private void Intro_SizeChanged(object sender, EventArgs e)
        {
            ScreenHeight = this.Bounds.Height;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TestoUpdate.Text = Lingua.VerificaAggiornamenti + "...";

            // Runs on a background task because VerificaUpdate blocks with Wait in its loops;
            // every UI change inside it goes through BeginInvokeOnMainThread.
            Task.Run(async () =>

            {
                await VerificaUpdate();
            });

        }

        public async Task VerificaUpdate()
        {
            // A fixed two-second pause always comes before the download flag is checked.
            await Task.Delay(2000);
            // Blocks the background thread, polling every 300 ms until the download flag is set.
            while (!Quanetro.BLL.WebService.isDownloadFinito) { Task.Delay(300).Wait(); }

            if (Quanetro.BLL.WebService.totElementUpdate == -1)
            {
                //non è il caso di scaricare i dati perchè è impossibile collegarsi al server nel caso che non sia stato mai effettuato nessun dowloand

                Device.BeginInvokeOnMainThread(() =>
                {
                    ((App)Application.Current).AvviaApplicazione(false);
                });

            }
            else
            {
                // Refreshes the percentage roughly every 50 ms until the update flag is set.
                while (!Quanetro.BLL.WebService.isUpdateFinito)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        TestoUpdate.Text = Lingua.AggiornamentiInCorso + "..." + Quanetro.BLL.WebService.progressPerc.ToString() + "%";
                    });
                    Task.Delay(50).Wait();
                }

                // Any error count above zero keeps the user on this page with the close option
                // instead of starting the application.
                if (Quanetro.BLL.WebService.nErrori > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        TestoUpdate.Text = Lingua.ErroreAggiornamento;
                        TestoChiudi.IsVisible = true;
                    });
                }
                else

                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((App)Application.Current).AvviaApplicazione(false);
                    });
                }
            }
        }

        /// <summary>
        /// The value returned by IsStandBy is not used here.
        /// </summary>
        public void CheckIsStandBy()
        {
            Quanetro.BLL.WebService.IsStandBy();
        }
    }
}
