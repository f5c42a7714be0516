/*
 * Android implementation of IGesDevice that gives shared Xamarin.Forms code device facts and
 * simple UI actions. It reports the current culture's two-letter language, closes the app by
 * finishing the activity's task affinity, shows long or short toasts, checks Bluetooth, and reads
 * the package's version name and code. ChiudiApp casts Forms.Context to an Activity, so it works
 * only while that context is an activity.
 */
using System.Globalization;
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Android.Bluetooth;
using Quanetro.BLL;

namespace Quanetro.Droid.BLL
{
    public class GesDevice:IGesDevice
    {
        public string GetDeviceLanguage()
        {
            string deviceLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            return deviceLanguage;
        }

		public void ChiudiApp() {

			Android.App.Activity activity = ((Android.App.Activity)Forms.Context);

			activity.FinishAffinity ();
		}

        public void LongAlert(string message)
        {
            Android.Widget.Toast.MakeText(Forms.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Android.Widget.Toast.MakeText(Forms.Context, message, ToastLength.Short).Show();
        }

        /// <summary>
        /// Returns true only when a default adapter exists and is already enabled. A disabled
        /// adapter is asked to Enable() and the method still returns false, so a caller sees true
        /// only on a later call. With no adapter, it returns false.
        /// </summary>
        public bool isBluetoothOn()
        {
            BluetoothAdapter bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            if (bluetoothAdapter != null)
            {
                if (bluetoothAdapter.IsEnabled)
                {
                    return true;
                }
                else
                {
                    bluetoothAdapter.Enable();
                }
            }
            return false;
        }

        public string GetVersion()
        {
            Context context = Android.App.Application.Context;
            PackageInfo pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return pInfo.VersionName;
        }
        /// <summary>
        /// Reads the same package info as GetVersion but returns the integer VersionCode instead of
        /// the display name.
        /// </summary>
        public int GetBuild()
        {
            Context context = Android.App.Application.Context;
            PackageInfo pInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
            return pInfo.VersionCode;
        }
    }
}
