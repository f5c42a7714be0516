/*
 * Holds one tutorial page, made of an image source and its caption.
 */
namespace Quanetro
{
	public class TutorialElemento
	{
		public Xamarin.Forms.ImageSource Immagine;
		public string Name;

		public TutorialElemento ()
		{
		}
	}
}
