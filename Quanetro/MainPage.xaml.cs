/*
 * Shows beacon data on a page: when the shared beacon service exists, the constructor subscribes
 * four handlers to it, and each handler writes into a label. A ranging event looks up a record by
 * the beacon's minor and major values, shows its title, subtitle and text in the current language,
 * stores the record id in Opera.IDOPERA and asks the application to open it. The last known page
 * height is kept in a static field, so a later instance can size the gallery before any resize.
 */
using Quanetro.Estimotes;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Quanetro
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Shared by all instances; zero means no height has been measured yet, and the constructor
        /// then leaves the gallery height unchanged.
        /// </summary>
        public static double ScreenHeight = 0;
        public MainPage()
        {
            InitializeComponent();
            
            if (App.beaconService != null)
            {
                App.beaconService.Telemetry += BeaconService_Telemetry;
                App.beaconService.Ranging += BeaconService_Ranging;
                App.beaconService.StatusSignal += BeaconService_StatusSignal;
                App.beaconService.Debug += BeaconService_Debug;
                
            }
            
            if (ScreenHeight > 0)
            {
                Gallery.HeightRequest = ScreenHeight * 30 / 100;
            }
            this.SizeChanged += MainPage_SizeChanged;
            Test();
        }

        private void MainPage_SizeChanged(object sender, EventArgs e)
        {
            double h = this.Bounds.Height;
            ScreenHeight = h;
            // The gallery takes 30% of the page height, so a height of 800 gives 240.
            Gallery.HeightRequest = h * 30 / 100;
        }

        private void BeaconService_Debug(object sender, List<Beacon> e)
        {
            string d = "";
            foreach (var b in e)
            {
                // Every beacon adds a line break before its text, so the label starts with an
                // empty line.
                d = d + "\n" + b.Minor + " " + b.Distanza; 
            }
            Debug.Text = d;
        }

        private void BeaconService_StatusSignal(object sender, bool e)
        {
            if (e)
            {
                this.Segnale.Text = "-)))))";
            }
            else
            {
                this.Segnale.Text = "-";
            }
        }

        private async void BeaconService_Ranging(object sender, Beacon e)
        {
            string Lingua = Intro.Lingua_s.ToLower();
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            // With a null beacon or no matching record, nothing on the page changes.
            if (e != null)
            {
                var scheda = await DB.DomusDB.DB.GetScheda(e.Minor.ToString() ?? "", e.Major.ToString() ?? "");
                if (scheda != null)
                {
                    var contenuti = await DB.DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(scheda.IDSCHEDA);
                    var contenuto = DomusLibData.BLL.GesDomus.ProcessaSchedaContenuto_Lingua(contenuti, Lingua);
                    str.AppendLine(contenuto.Titolo);
                    str.AppendLine(contenuto.Sottotitolo);
                    str.AppendLine(contenuto.Testo);
                    Opera.IDOPERA = scheda.IDSCHEDA;
                    ((App)Application.Current).ApriOpera(true, true);
                    label1.Text = str.ToString();

                }
            }

        }
        /// <summary>
        /// Called from the constructor without being awaited, and its result is discarded.
        /// </summary>
        private async void Test()
        {
            await DB.DomusDB.DB.GetScheda();
        }

        private void BeaconService_Telemetry(object sender, List<Beacon> e)
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (var beacon in e)
            {
                // One line per beacon, giving its id, temperature, battery percentage and battery
                // voltage.
                stringBuilder.AppendLine(" " + beacon.ID + " (" + beacon.Temperature + "°C " + beacon.BatteryPercentage + "% " + beacon.BatteryVoltage + ")");
            }
            label2.Text = stringBuilder.ToString();
        }
    }
}
