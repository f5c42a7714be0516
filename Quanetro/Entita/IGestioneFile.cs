namespace Quanetro.Entita
{
    public interface IGestioneFile
    {
        void SavePictureToDisk(string filename, byte[] imageData);

        byte[] LoadPictureFromDisk(string filename);

        /// <summary>
        /// Returns the bytes of the picture at url.
        /// </summary>
        byte[] DownloadPictureFromUrl(string url);

    }
}
