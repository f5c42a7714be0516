/*
 * Starts the Android app. OnCreate sets up the tab and toolbar layouts and the bottom tab style,
 * puts Android implementations into the static fields of GesDomus, and creates the beacon service
 * and hands it to App. It then checks the location permission, starts Xamarin.Forms and loads App.
 * Home.isPermessiBeaconOk takes the permission outcome, either from the first check or later from
 * the result callback.
 */
using System;

using Android;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

using Xamarin.Forms.Platform.Android;
using Quanetro.Droid.Estimotes;
using Android.Content;
using Quanetro.Droid.BLL;
using Quanetro.Droid.Entita;
using DomusLibData.BLL;
using Android.Util;
using Android.Graphics;
using Naxam.Controls.Platform.Droid;

namespace Quanetro.Droid
{
    /// <summary>
    /// Because the configuration changes for orientation and screen size are declared here,
    /// rotating the device does not recreate the activity, and SingleTop reuses an instance that is
    /// already on top.
    /// </summary>
    [Activity(Label = "WelroLio", Icon = "@drawable/icon", Theme = "@style/splashscreen", MainLauncher = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Both permissions are requested together, and the result callback expects exactly two
        /// results in this order.
        /// </summary>
        readonly string[] LocationPermissions =
         {
         Manifest.Permission.AccessCoarseLocation,
         Manifest.Permission.AccessFineLocation
          };
        // Rappresenta il risultato della richiesta di localizzazione
        const int RequestLocationId = 0;


        protected override void OnCreate(Bundle bundle)
        {

            // These resources and the tab styling are assigned before base.OnCreate, so they are
            // in place when the base activity builds its views.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            SetupBottomTabs();
            SetTheme(Resource.Style.MainTheme);
            base.OnCreate(bundle);
            FFImageLoading.Forms.Droid.CachedImageRenderer.Init(false);

            this.Window.AddFlags(WindowManagerFlags.Fullscreen); //nasconde barra superiore con ora 
            GesDomus.gestioneFile = new GestioneFile_Droid();
            GesDomus.gestioneDevice = new GesDevice();
            GesDomus.schermo = new OrientationHandler_Droid();
            GesDomus.gestioneAudio = new Audio_Droid();
            GesDomus.localize = new Localize();
            BeaconService beaconService = new BeaconService();
            beaconService.Create(this);
            App.beaconService = beaconService;

            // The permission request is asynchronous, so App may load before the user has
            // answered.
            CheckPermissionGPS();
            Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
           

    }

        public void CheckPermissionGPS()
        {
            // Below API 23, permissions are granted at install time, and this method leaves the
            // flag unchanged.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                bool PermessiOk = true;
                // Only the fine location permission is checked. If it is missing, both permissions
                // are requested and the flag is set later in OnRequestPermissionsResult.
                if (CheckSelfPermission(Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    RequestPermissions(LocationPermissions, RequestLocationId);
                    PermessiOk = false;
                }

                if (PermessiOk == true)
                {
                    Home.isPermessiBeaconOk = true;
                }
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // The result is forwarded so that permission requests made through Xamarin.Essentials
            // can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The flag is updated only when both results arrive. Any other length, such as an
            // empty array from a cancelled request, leaves it unchanged.
            if (grantResults.Length == 2)
            {

                // For example, coarse granted with fine denied gives false.
                if (grantResults[0] == Permission.Granted && grantResults[1] == Permission.Granted)
                {
                    Home.isPermessiBeaconOk = true;
                    
                }
                else
                {
                    Home.isPermessiBeaconOk = false;
                }

            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        void SetupBottomTabs()
        {
            // The first matching state wins, so the checked tab is white and the other enabled
            // tabs use the brown colour.
            var tabColorStateList = new Android.Content.Res.ColorStateList(new[]
            {
                    new[]{ Android.Resource.Attribute.StateChecked},
                    new[]{ Android.Resource.Attribute.StateEnabled}
                },
                new[]
                {
                    (int)Android.Graphics.Color.White,
                    (int)Android.Graphics.Color.ParseColor("#9e806f")
                });
            BottomTabbedRenderer.ItemPadding = new Xamarin.Forms.Thickness(0, 10, 0,5);
            BottomTabbedRenderer.IconSize = 30;
            BottomTabbedRenderer.ItemTextColor = tabColorStateList;
            BottomTabbedRenderer.ItemIconTintList = tabColorStateList;
            BottomTabbedRenderer.ItemAlign = ItemAlignFlags.Justified;
        }
    }

}
