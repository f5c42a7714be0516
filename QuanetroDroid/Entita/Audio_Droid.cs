/*
 * Plays audio files from the app's personal folder through one static MediaPlayer shared by every
 * instance. PlayAudioFile stops and resets the player, points it at the file and prepares it, and
 * Avvia starts playback when Prepared is raised.
 */
using System;
using System.IO;
using Android.Media;
using Java.IO;
using Quanetro.Entita;

namespace Quanetro.Droid.Entita
{
	public class Audio_Droid:IAudio
	{
		public static MediaPlayer player = new MediaPlayer ();
		public bool isOnPlaying() {

			if (player.IsPlaying) {
				return true;
			} else {
				return false;
			}
		}

		public Audio_Droid ()
		{
		}

		public void PlayAudioFile (string fileName)
		{
			// Removing the handler before adding it keeps exactly one Avvia subscription, however
			// many times this runs.
			player.Prepared -= Avvia;
			player.Prepared += Avvia;
			FileInputStream file = new FileInputStream(new Java.IO.File(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),fileName)));
			FileDescriptor fd = file.FD;
			StopAudioFile ();
			player.Reset ();
			player.SetDataSource (fd);
			player.Prepare ();
			file.Close ();

		}

		static void Avvia (object s, EventArgs e) {
			player.Start ();
		}

		public void StopAudioFile ()
		{
			if (player.IsPlaying == true) {
				player.Stop ();
				player.Reset ();
			}
		}
	}
}
