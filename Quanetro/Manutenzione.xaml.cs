/*
 * Shows a page whose one label text is chosen from the Lingua strings by the integer passed to the
 * constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quanetro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Manutenzione : ContentPage
    {
        public Manutenzione(int tipo)
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the TestoManutenzione label.
            InizializzaTesti(tipo);
        }

        private void InizializzaTesti(int tipo)
        {
            //0 generico
            //1 errore db

            if (tipo == 0)
            {
                DateTime dt = new DateTime(2018, 3, 24);

                // Before the fixed cutoff, type 0 shows the opening text; afterwards it shows the
                // maintenance text.
                if (DateTime.Now < dt)
                {
                    TestoManutenzione.Text = Lingua.Inaugurazione_desc;
                } else
                {
                    TestoManutenzione.Text = Lingua.Manutenzione_desc;
                }
            }
            else if (tipo == 1)
            {
                // Any other type value leaves the label text unchanged.
                TestoManutenzione.Text = Lingua.ErroreConnessioneDB;
            }
        }
    }

}
