/*
 * Saves and loads byte arrays as files under the app's personal folder, joining the given filename
 * to that folder's path. It also downloads raw bytes from a URL through one static WebClient
 * shared by every instance. WriteAllBytes replaces any existing file.
 */
using System;
using System.IO;
using Quanetro.Entita;

namespace Quanetro.Droid.Entita
{
	public class GestioneFile_Droid : IGestioneFile
	{
		public static System.Net.WebClient webClient = new System.Net.WebClient ();
		public GestioneFile_Droid ()
		{
		}

		public void SavePictureToDisk (string filename, byte[] imageData)
		{	
			File.WriteAllBytes(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),filename),imageData);
		}


		public byte[] LoadPictureFromDisk (string filename)
		{	

			return File.ReadAllBytes(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),filename));
		}

		/// <summary>
		/// url must be absolute. The download blocks the calling thread.
		/// </summary>
		public byte[] DownloadPictureFromUrl(string url) {

			Uri uri = new Uri(url);
			byte[] data = webClient.DownloadData (uri);
			return data;
		}
	}
}
