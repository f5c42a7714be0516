// Stand-in for FFImageLoading's CachedImage: an image view; the caching is not stood in for.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}
