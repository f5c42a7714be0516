using System.IO;

namespace DomusLib.BLL
{
    public static class Uty
    {
        public static byte[] ConvertStreamToByteArray(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The file name after the last slash of a path or URL, e.g. "img/home/1.png" gives "1.png".
        /// </summary>
        public static string getNomeFileFromPath(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }
    }
}
