/*
 * Locks the current activity's screen to landscape or portrait through the Activity returned by
 * the inherited GetActivity.
 */
using Android.Content.PM;
using Quanetro.Entita;


namespace Quanetro.Droid.Entita
{
	public class OrientationHandler_Droid: BaseDependencyImplementation, IOrientationHandler
	{
		public OrientationHandler_Droid ()
		{
		}

		public void ForceLandscape()
		{
			GetActivity().RequestedOrientation = ScreenOrientation.Landscape;

		}

		public void ForcePortrait()
		{
			GetActivity().RequestedOrientation = ScreenOrientation.Portrait;
		}
	}
}
