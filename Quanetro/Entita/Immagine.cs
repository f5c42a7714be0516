using System.IO;
using Xamarin.Forms;
using DomusLibData.BLL;

namespace Quanetro.Entita
{
    /// <summary>
    /// A picture for the galleries: ImageFilename is a picture downloaded to disk, ImageRisorsa an
    /// image bundled with the app.
    /// </summary>
    public class Immagine
    {
        public string ImageFilename { get; set; }
        public string ImageRisorsa { get; set; }
        public string Name { get; set; }

        public ImageSource img
        {
            get
            {
                if (ImageFilename != null)
                {
                    string filename = ImageFilename;
                    return ImageSource.FromStream(() => new MemoryStream(GesDomus.gestioneFile.LoadPictureFromDisk(filename)));
                }
                if (ImageRisorsa != null)
                    return ImageSource.FromFile(ImageRisorsa);
                return null;
            }
        }
    }
}
