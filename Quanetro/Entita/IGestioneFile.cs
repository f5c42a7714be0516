namespace Quanetro.Entita
{
    public interface IGestioneFile
    {
        void SavePictureToDisk(string filename, byte[] imageData);

        byte[] LoadPictureFromDisk(string filename);

        /// <summary>
        /// Despite the parameter name, the argument is passed as the picture's URL; returns its
        /// bytes.
        /// </summary>
        byte[] DownloadPictureFromUrl(string filename);

    }
}
