using System.IO;
using System.Linq;
using DomusLibData.BLL;
using Quanetro.BLL;
using Quanetro.DB;
using Xamarin.Forms;

namespace Quanetro.Tests
{
    /// <summary>What a test does or reads inside the app's process (Phone.Run), on its main thread.</summary>
    public static class InApp
    {
        public static string Update() => WebService.totElementUpdate + " " + WebService.progressPerc + "% errors " + WebService.nErrori + " check " + GesDomus.GetPreferences("lastupdate_check2");

        public static string Saved() => DomusDB.DB.GetScheda().Result.Count + " cards, "
            + DomusDB.DB.GetSchedaContenuto_daIDSCHEDA(11).Result.Count + " contents of 11, "
            + DomusDB.DB.GetSchedaFileIDSCHEDA(11).Result.Count + " files of 11";
    }
}
