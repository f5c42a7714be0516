/*
 * Base class that hands dependency implementations the current Activity by casting Forms.Context.
 */
using Xamarin.Forms;

namespace Quanetro.Droid.Entita
{
	public class BaseDependencyImplementation
	{
		public Android.App.Activity GetActivity(){
			return (Android.App.Activity)Forms.Context;
		}
	}
}
