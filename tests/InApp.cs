/*
 * Each method hands a test one reading of app state as a string, or performs one action and
 * returns an empty string, and is called by name.
 */
using DomusLibData.BLL;
using Quanetro.BLL;
using Quanetro.DB;
using Xamarin.Forms;

namespace Quanetro.Tests
{
    /// <summary>What a test does or reads inside the app's process (Phone.Run), on its main thread.</summary>
    public static class InApp
    {
        /// <summary>
        /// After a full update this reads e.g. "108 100% errors 0 check 1": total, percentage,
        /// error count and the lastupdate_check2 preference.
        /// </summary>
        public static string Update() => WebService.totElementUpdate + " " + WebService.progressPerc + "% errors " + WebService.nErrori + " check " + GesDomus.GetPreferences("lastupdate_check2");

        /// <summary>
        /// Counts all stored cards, plus the contents and files stored for card 11.
        /// </summary>
        public static string Saved() => DomusDB.DB.GetScheda().Result.Count + " cards, "
            + DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(11).Result.Count + " contents of 11, "
            + DomusDB.DB.GetSchedaFileIDSCHEDA(11).Result.Count + " files of 11";

        public static string Voted() => GesDomus.GetPreferences("Votato");

        public static string Settings() => GesDomus.Beacon_nCheckProssimita + " " + GesDomus.Beacon_metriDaScartare + " " + GesDomus.Beacon_metriProssimita;

        /// <summary>The hidden beacon keys, as a caller sets them: Minor then Major.</summary>
        public static string SetKeys()
        {
            GesDomus.key_B0 = "5100";
            GesDomus.key_B8 = "6100";
            return "";
        }

        public static string OpenVota()
        {
            ((App)Application.Current).ApriSchedaSuInfo(4, false);
            return "";
        }

        public static string OpenSetup()
        {
            ((App)Application.Current).ApriSchedaSuInfo(5, false);
            return "";
        }

        public static string ShowMainPage()
        {
            // Replaces the current main page outright.
            Application.Current.MainPage = new MainPage();
            return "";
        }
    }
}
