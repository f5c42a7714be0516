/*
 * Page where the user enters contact details and a date to book a visit. The constructor creates
 * the XAML controls, fills their placeholders and labels from Lingua, and then attaches tap
 * handlers. The back control returns to the info screen. The send control builds a PrenotaRequest
 * and checks the fields with isCampiCorretti; only if they pass does it post the request through
 * WebService, show a confirmation and return to the info screen.
 */
using DomusLibData.BLL;
using Quanetro.BLL;
using Quanetro.Entita;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotaVisita : ContentPage
    {
        public void InizializzaLingua()
        {
            this.Nome.Placeholder = Lingua.Nome;
            this.Cognome.Placeholder = Lingua.Cognome;
            this.Indirizzo.Placeholder = Lingua.Indirizzo;
            this.Email.Placeholder = Lingua.Email;
            this.Telefono.Placeholder = Lingua.Telefono;
            this.DataVisita_lab.Text = Lingua.DataVisita;
            this.InviaInformazioni.Text = Lingua.RichiediInformazioni;
        }

        /// <summary>
        /// Adds the localized name of each failing field to res, so a non-empty res means at least
        /// one field is wrong; the result is shown in Error_label.
        /// </summary>
        private bool isCampiCorretti()
        {
           string  res = "";
            if(Nome.Text == null || Nome.Text.Length < 2)
            {
                res = res + " " + Lingua.Nome;
            }
            if(Cognome.Text == null || Cognome.Text.Length < 2)
            {
                res = res + " " + Lingua.Cognome;
            }
            if(Indirizzo.Text == null || Indirizzo.Text.Length < 4)
            {
                res = res + " " + Lingua.Indirizzo;
            }
            if(Email.Text == null || Email.Text.Length < 4 || !Email.Text.Contains("@") || !Email.Text.Contains("."))
            {
                res = res + " " + Lingua.Email;
            }
            if(Telefono.Text == null || Telefono.Text.Length < 4 )
            {
                res = res + " " + Lingua.Telefono;
            }

            // Every failure adds a space plus a name, so a length above 1 means at least one
            // error.
            if(res.Length > 1)
            {
                res = Lingua.ErrorePrenota +" "+ res;
                Error_label.Text = res;
                return false;
            }
            else
            {
                // Clearing the label removes a message left by an earlier failed attempt.
                Error_label.Text = "";
                return true;
            }
        }
        public void InizializzaEventi()
        {
            var gestureResult = new TapGestureRecognizer();
            gestureResult.Tapped += (s, e) => {
                (Xamarin.Forms.Application.Current as App).ApriSchedaSuInfo(0, false);
            };
            this.Butt_back.GestureRecognizers.Add(gestureResult);

            var gestureResult2 = new TapGestureRecognizer();
            gestureResult2.Tapped += async (s, e) => {
                // The request is built before validation and is discarded when a field fails.
                PrenotaRequest request = new PrenotaRequest();
                request.NomeCognome = this.Nome.Text + " " + this.Cognome.Text;
                request.Indirizzo = this.Indirizzo.Text;
                request.Email = this.Email.Text;
                request.Telefono = this.Telefono.Text;
                // Notes are not validated and are sent as they are, even if empty.
                request.Note = this.Note.Text;
                request.DataPrenotazione = this.DataVisita.Date.ToString();
                if (isCampiCorretti())
                {
                    // Awaited so the confirmation appears only after the post call completes.
                    await WebService.PostPrenota(request);
                    GesDomus.gestioneDevice.LongAlert(Lingua.PrenotazioneInviata);
                    (Xamarin.Forms.Application.Current as App).ApriSchedaSuInfo(0, false);
                }
            };
            this.butt_Invia.GestureRecognizers.Add(gestureResult2);
        }

        //Constructor
        public PrenotaVisita()
        {
            // Must run first, because the two calls after it use the named controls it creates.
            InitializeComponent();
            InizializzaLingua();
            InizializzaEventi();
        }
    }
}
