using System.IO;
using Xamarin.Forms;
using Quanetro.DB;

[assembly: Dependency(typeof(Quanetro.Droid.DB.FileHelper))]
namespace Quanetro.Droid.DB
{
    /// <summary>
    /// Files of the app go in its Personal folder, as GestioneFile_Droid's pictures do.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
        }
    }
}
