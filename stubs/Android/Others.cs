// Stand-ins for Android parts of packages that are not served for this machine: Naxam's bottom tabs
// renderer settings, FFImageLoading's renderer, and Xamarin.Essentials' permission hook. None of them
// draws anything here; the settings are kept.
namespace Naxam.Controls.Platform.Droid
{
    public enum ItemAlignFlags { Default, Center, Justified }

    public static class BottomTabbedRenderer
    {
        public static Xamarin.Forms.Thickness ItemPadding { get; set; }
        public static int IconSize { get; set; }
        public static Android.Content.Res.ColorStateList ItemTextColor { get; set; }
        public static Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public static ItemAlignFlags ItemAlign { get; set; }
    }
}

namespace FFImageLoading.Forms.Droid
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
